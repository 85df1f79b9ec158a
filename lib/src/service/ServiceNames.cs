namespace lib.service
{
    /// <summary>Names under which the services are kept in the ObjectRepository.</summary>
    public static class ServiceNames
    {
        public const string DB_ENGINE = "DB_ENGINE";
        public const string SECURITY = "SECURITY";
    }
}
