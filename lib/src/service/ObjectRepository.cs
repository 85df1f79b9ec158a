using System.Collections.Generic;

namespace lib.service
{
    /// <summary>
    /// The program's registry of server services. The database engine is created from the
    /// program's .config the first time it is asked for.
    /// </summary>
    public static class ObjectRepository
    {
        private static readonly Dictionary<string, object> s_services = new Dictionary<string, object>();

        public static void registerServerService(string a_name, object a_service)
        {
            lock (s_services) s_services[a_name] = a_service;
        }

        public static object getServerService(string a_name)
        {
            lock (s_services)
            {
                if (!s_services.TryGetValue(a_name, out object l_service) && a_name == ServiceNames.DB_ENGINE)
                    s_services[a_name] = l_service = new DBEngine();
                return l_service;
            }
        }
    }
}
