/*
 * Runs one interface job from the command line: Main parses the arguments and prints what run
 * reports, and run finds the job's profile row and its class, then drives an IInterfaceFile
 * through InterfaceWrapper or an InterfaceWorkerBase directly. For an upload, the rows of the
 * profile's upload table are counted before and after the run and the difference is reported. For
 * a download, the size of the file written is reported. Exit code 2 means fewer than two
 * arguments, 1 that the run threw, and 0 that it finished.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using lib.data;
using lib.interfaceFile;
using lib.service;

namespace examples
{
    /// <summary>
    /// The back office's part in running an interface job, and no more: read the job's profile
    /// (Params_UploadExportFile), build the job named by its interface_id and run it.
    /// Usage: RunInterface.exe interface_id file [yyyy-MM-dd] [UPLOAD|DOWNLOAD]
    /// </summary>
    public static class RunInterface
    {
        public static int Main(string[] a_args)
        {
            if (a_args.Length < 2)
            {
                Console.Error.WriteLine("usage: RunInterface interface_id file [yyyy-MM-dd] [UPLOAD|DOWNLOAD]");
                return 2;
            }
            try
            {
                // Without a third argument the job runs for today's date; a third argument not
                // exactly in yyyy-MM-dd form throws FormatException, which the catch turns into
                // exit code 1.
                DateTime l_sysdate = a_args.Length > 2
                    ? DateTime.ParseExact(a_args[2], "yyyy-MM-dd", CultureInfo.InvariantCulture) : DateTime.Today;
                Console.WriteLine(run(a_args[0], a_args[1], l_sysdate, a_args.Length > 3 ? a_args[3] : null));
                return 0;
            }
            catch (Exception a_ex)
            {
                Console.Error.WriteLine(a_ex);
                return 1;
            }
        }

        /// <summary>Runs the job; returns what came back (the return value, rows loaded, bytes written).</summary>
        public static string run(string a_interfaceId, string a_file, DateTime a_sysdate, string a_type = null)
        {
            // The engine must already be registered under DB_ENGINE before run is called.
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            ParameterRow l_profile = profile(l_engine, a_interfaceId, a_type)
                ?? throw new ArgumentException("no Params_UploadExportFile row for " + a_interfaceId + " " + a_type);
            // The type column is compared case-blind; any other value, null included, makes the
            // job an upload.
            bool l_download = string.Equals(l_profile.get("type"), "DOWNLOAD", StringComparison.OrdinalIgnoreCase);
            Type l_job = findJob(a_interfaceId)
                ?? throw new ArgumentException("no job class " + a_interfaceId + " in " + typeof(InterfaceWrapper).Assembly.GetName().Name);
            string l_table = l_profile.upload_table_name;
            // A download loads no table, so its count is skipped; an upload whose count fails gets
            // -1, which leaves the row report off at the end.
            long l_before = l_download ? 0 : countRows(l_engine, l_table);

            string l_result;
            // IInterfaceFile is tested first, so a class that is also an InterfaceWorkerBase goes
            // through InterfaceWrapper.
            if (typeof(IInterfaceFile).IsAssignableFrom(l_job))
                l_result = "process() returned " + new InterfaceWrapper(a_file, a_sysdate, l_profile, l_job.Name, l_download).process()
                    + (l_profile.Rows.Count > 0 ? ", " + l_profile.Rows.Count + " rows in the profile" : "");
            else if (typeof(InterfaceWorkerBase).IsAssignableFrom(l_job))
            {
                // Passing true lets Activator use a non-public parameterless constructor; a class
                // without one throws MissingMethodException.
                InterfaceWorkerBase l_worker = (InterfaceWorkerBase)Activator.CreateInstance(l_job, true);
                if (l_download)
                {
                    MemoryStream l_stream = l_worker.getStream(a_file, a_sysdate, l_profile);
                    if (l_stream == null) return "getStream returned null";
                    // The whole stream overwrites a_file, and the early return skips the size
                    // report below.
                    File.WriteAllBytes(a_file, l_stream.ToArray());
                    return l_stream.Length + " bytes written to " + a_file;
                }
                l_worker.processFile(a_file, a_sysdate, l_profile);
                l_result = "processFile done";
            }
            else throw new ArgumentException(l_job.FullName + " is neither an IInterfaceFile nor an InterfaceWorkerBase");

            if (l_download) return l_result + (File.Exists(a_file) ? ", " + new FileInfo(a_file).Length + " bytes in " + a_file : "");
            long l_after = countRows(l_engine, l_table);
            // Example: 120 rows before and 150 after append ", 30 rows loaded into" and the table
            // name; if either count is -1 nothing is appended.
            return l_result + (l_after >= 0 && l_before >= 0 ? ", " + (l_after - l_before) + " rows loaded into " + l_table : "");
        }

        /// <summary>The profile row of the job (of the given type, if any).</summary>
        public static ParameterRow profile(IDBEngine a_engine, string a_interfaceId, string a_type = null)
        {
            List<DbParameter> l_params = a_engine.createParameterList();
            l_params.Add(a_engine.createParameter("id", a_interfaceId));
            string l_sql = "SELECT * FROM Params_UploadExportFile WHERE interface_id = @id";
            // Without a type, the row is looked up by interface_id alone.
            if (a_type != null)
            {
                l_params.Add(a_engine.createParameter("type", a_type));
                l_sql += " AND type = @type";
            }
            return a_engine.qerySingleDataParameter(l_sql, l_params);
        }

        /// <summary>The job class of that name (case-blind) in the namespace lib.interfaceFile / lib.interfacefile.</summary>
        public static Type findJob(string a_name)
        {
            Type[] l_types;
            // When some types fail to load, the ones that did load are still searched, so one
            // broken type doesn't stop the lookup.
            try { l_types = typeof(InterfaceWrapper).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException a_ex) { l_types = a_ex.Types.Where(t => t != null).ToArray(); }
            // Name and namespace are both matched case-blind, and the first match in the
            // assembly's type order wins.
            return l_types.FirstOrDefault(t => t.IsClass && !t.IsAbstract
                && string.Equals(t.Name, a_name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(t.Namespace, "lib.interfaceFile", StringComparison.OrdinalIgnoreCase));
        }

        private static long countRows(IDBEngine a_engine, string a_table)
        {
            if (string.IsNullOrEmpty(a_table)) return -1;
            try { return Convert.ToInt64(a_engine.getScalar("SELECT COUNT(*) FROM " + a_table)); }
            catch (DbException) { return -1; }
        }
    }
}
