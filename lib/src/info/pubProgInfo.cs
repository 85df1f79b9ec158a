using lib.service;

namespace lib.info
{
    /// <summary>Facts about the running program: the name of its database.</summary>
    public static class pubProgInfo
    {
        /// <summary>The database that the program's engine is connected to.</summary>
        public static string dbName
        {
            get { return (ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine).m_connection.Database; }
        }
    }
}
