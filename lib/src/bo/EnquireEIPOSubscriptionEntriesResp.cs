namespace lib.bo
{
    /// <summary>The e-IPO service's answer to a subscription-entries enquiry (UploadIPOSubscription's input).</summary>
    public class EnquireEIPOSubscriptionEntriesResp
    {
    }
}
