/*
 * Exports one day's IPO applications to a CSV file. The engine is queried for the APP rows dated
 * on the system date given to the constructor, ordered by application number, and CSVUtil writes
 * that table to the file path held in processFile.
 */
using lib.data;
using lib.process;
using lib.service;
using lib.util;
using System;
using System.IO;

namespace lib.interfaceFile
{
    public class IASIAIPOExport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public IASIAIPOExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            l_date = a_sysdate;
        }

        /// <summary>
        /// Writes the IPO applications of the day (table APP) to the file; returns their number.
        /// </summary>
        public int process() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            // Date strips the time of day, so the parameter is midnight of the system date.
            l_params.Add(l_engine.createParameter("app_date", l_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.export_file = processFile;
            // The day is bound as the @app_date parameter rather than written into the SQL text.
            l_csv.export_table = l_engine.qeryDataTable("SELECT ipo_id, app_no, client_code, id_type, id_number, id_country, qty, amount FROM APP"
                + " WHERE app_date = @app_date ORDER BY app_no", l_params);
            l_csv.exportTable();
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
