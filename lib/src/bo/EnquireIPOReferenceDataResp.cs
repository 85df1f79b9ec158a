namespace lib.bo
{
    /// <summary>The e-IPO service's answer to an IPO reference-data enquiry (UploadReferenceData's input).</summary>
    public class EnquireIPOReferenceDataResp
    {
    }
}
