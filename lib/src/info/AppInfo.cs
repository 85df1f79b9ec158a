namespace lib.info
{
    /// <summary>The application's state that the sign-in sets: the current security session.</summary>
    public static class AppInfo
    {
        public static SecuritySession CurrentSecuritySession { get; set; }
    }

    /// <summary>The signed-in user's session: the site (broker) the user belongs to.</summary>
    public class SecuritySession
    {
        public string site_id;
    }
}
