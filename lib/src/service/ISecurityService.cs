using System.Collections;

namespace lib.service
{
    /// <summary>The security service registered as ServiceNames.SECURITY.</summary>
    public interface ISecurityService
    {
        /// <summary>The logged-on user's remarks (such as the quote vendors' user names), by key.</summary>
        IDictionary getUserRemarks();
    }
}
