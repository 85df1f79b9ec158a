/*
 * Defines two option style values: Futures is 0 and Premium is 1.
 */
namespace lib.span.SpanInfo
{
	public enum OptionStyle
	{
		Futures,
		Premium

	}
}
