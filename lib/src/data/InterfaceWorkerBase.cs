using System;
using System.IO;
using System.Linq;
using lib.service;

namespace lib.data
{
    /// <summary>
    /// Base of the interface workers: a download overrides getStream, an upload overrides
    /// processFile. The engine is the program's own, from the ObjectRepository.
    /// </summary>
    public class InterfaceWorkerBase
    {
        protected IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        public virtual MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            throw new NotSupportedException(GetType().Name + " is not a download job");
        }

        public virtual void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            throw new NotSupportedException(GetType().Name + " is not an upload job");
        }

        /// <summary>The stream, rewound for its reader.</summary>
        protected MemoryStream toStream(MemoryStream a_stream)
        {
            if (a_stream != null) a_stream.Position = 0;
            return a_stream;
        }
    }
}
