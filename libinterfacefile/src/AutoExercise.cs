/*
 * Splits one TP013 file into underlying closing prices and exercise series, then bulk-copies each
 * set into the database table of the same name. parseFile builds the two empty tables, with the
 * file's fields in order and create_time last. parseTP013 fills them line by line according to the
 * record type. process() loads both tables and sums the counts. The parser copies cells into
 * columns by position and stops before the last column, so create_time must stay the last column.
 */
using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    public class AutoExercise : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        private FileInfo _fileInfo = null;
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        System.DateTime sysdate;
        private string currentLogonUser = "";

        public AutoExercise(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// The file's underlying closing prices and exercise series, each table named as the table
        /// it is stored in.
        /// </summary>
        public DataSet parseFile(string filename)
        {
            DataTable dtUnderlyingClosingPrice = new DataTable("closing_price");
            dtUnderlyingClosingPrice.Columns.Add("product_code");
            dtUnderlyingClosingPrice.Columns.Add("price_date");
            dtUnderlyingClosingPrice.Columns.Add("close_price");
            dtUnderlyingClosingPrice.Columns.Add("create_time", typeof(DateTime));
            DataTable dtExerciseSeries = new DataTable("exercise_series");
            dtExerciseSeries.Columns.Add("series_code");
            dtExerciseSeries.Columns.Add("product_code");
            dtExerciseSeries.Columns.Add("call_put");
            dtExerciseSeries.Columns.Add("strike_price");
            dtExerciseSeries.Columns.Add("expiry_date");
            dtExerciseSeries.Columns.Add("create_time", typeof(DateTime));
            // Rows are stamped with the clock at parse time, not with the system date given to the
            // constructor.
            parseTP013(dtUnderlyingClosingPrice, dtExerciseSeries, filename, DateTime.Now);
            DataSet ds = new DataSet();
            ds.Tables.Add(dtUnderlyingClosingPrice);
            ds.Tables.Add(dtExerciseSeries);
            return ds;
        }

        public int process()
        {
            IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            int count = 0;
            // Tables come back in the order they were added, closing prices before exercise
            // series. Each goes to the table its TableName names, and the total is the sum of the
            // counts bulkCopyData reports.
            foreach (DataTable dt in parseFile(processFile).Tables)
            {
                count += dbEngine.bulkCopyData(dt, dt.TableName);
            }
            return count;
        }

        /// <summary>
        /// Fills both given tables from one TP013 file, stamping each row with a_create_time.
        /// The file is comma-separated, each line's first cell its record type: U (underlying
        /// closing price: U,product_code,price_date,close_price) or S (exercise series:
        /// S,series_code,product_code,call_put,strike_price,expiry_date); other lines are skipped.
        /// </summary>
        public void parseTP013(DataTable dtUnderlyingClosingPrice, DataTable dtExerciseSeries, string fileName, System.DateTime a_create_time)
        {
            CSVUtil csv = new CSVUtil();
            csv.import_file = fileName;
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            foreach (DataRow row in dt.Rows)
            {
                // The record type is the first cell, trimmed and matched case-sensitively. A line
                // starting with anything else, including a lowercase u or s, gets no target and is
                // dropped.
                DataTable target = row[0].ToString().Trim() == "U" ? dtUnderlyingClosingPrice : row[0].ToString().Trim() == "S" ? dtExerciseSeries : null;
                if (target != null)
                {
                    DataRow rec = target.NewRow();
                    // Cell i+1 goes to column i, which skips the type cell and leaves the last
                    // column, create_time, to be set below. A U line has four table columns, so i
                    // runs from 0 to 2 and cells 1 to 3 fill product_code, price_date and
                    // close_price. An S line fills five columns from cells 1 to 5. Values are
                    // stored trimmed, as text.
                    for (int i = 0; i < target.Columns.Count - 1; i++)
                    {
                        rec[i] = row[i + 1].ToString().Trim();
                    }
                    rec["create_time"] = a_create_time;
                    target.Rows.Add(rec);
                }
            }
        }
    }
}
