using System;
namespace lib.interfaceFile
{
	/// <summary>
	/// Job that returns 1 from process() without writing any file; the constructor stores nothing,
	/// so fileInfo and getParamRow() stay null until assigned.
	/// </summary>
	public class CSVCMEExportAuditTrail : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow importInfo;
		private System.IO.FileInfo l_fileInfo;
		private DateTime a_trade_date;
		/// <summary>
		/// Column headings for the audit trail export, kept in output column order; no method shown
		/// here reads them.
		/// </summary>
		private static string[] l_header = {
			"Sending Timestamps"
			, "Receiving Timestamps"
			, "Message Direction"
			, "Operator ID"
			, "Self-Match Prevention ID"
			, "Account Number"
			, "Session ID"
			, "Executing Firm ID"
			, "Manual Order Identifier"
			, "Message Type"
			, "Customer Type Indicator"
			, "Origin"
			, "CME Globex Message ID"
			, "Message Link ID"
			, "Order Flow ID"
			, "Spread/Leg Link ID"
			, "Instrument Description"
			, "Market Segment ID"
			, "Client Order ID"
			, "CME Globex Order ID"
			, "Buy/Sell Indicator"
			, "Quantity"
			, "Limit Price"
			, "Stop Price"
			, "Order Type"
			, "Order Qualifier"
			, "IFM Flag"
			, "Display Quantity"
			, "Minimum Quantity"
			, "Country of Origin"
			, "Fill Price"
			, "Fill Quantity"
			, "Cumulative Quantity"
			, "Remaining Quantity"
			, "Aggressor Flag"
			, "Source of Cancellation"
			, "Reject Reason"
			, "Processed Quotes"
			, "Cross ID"
			, "Quote Request ID"
			, "Message Quote ID"
			, "Quote Entry ID"
			, "Bid Price"
			, "Bid Size"
			, "Offer Price"
			, "Offer Size"
		};
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}

		//-----------------------------------------------------------------------
		public CSVCMEExportAuditTrail(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			return 1;
		}


		//-----------------------------------------------------------------------
		public string toTitleCase(string str)
		{
			return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}
	}
}
