/*
 * Every handler is a single SELECT over its table, ordered by that table's code column, and is
 * passed to exportQuery. The query text alone decides the file's columns. exportQuery runs the
 * query on the engine resolved when the object was built, gives the DataTable to CSVUtil for the
 * job's file and counts the rows. The separator and heading line are not taken from the profile
 * here, so CSVUtil's own settings apply.
 */
using System;

namespace lib.interfaceFile
{
	/// <summary>
	/// Export job that dispatches on DISPLAY_NAME: each BO reference file is written as CSV from the
	/// table of its name (bostaff, bocltgrp, borsklvl, bolvldef, bosvrchg, boglexrt); any other name
	/// gives an empty file. process() returns the number of rows written.
	/// </summary>
	public class ExportBRADAVIA : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		/// <summary>
		/// Looked up when the object is constructed, so the DB engine service must be registered
		/// first.
		/// </summary>
		lib.service.IDBEngine dbEngine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
		private System.IO.FileInfo l_fileInfo;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public ExportBRADAVIA(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_export_info)
		{
			this.processFile = a_file;
			this.exportInfo = a_export_info;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
            // The match is exact and case-sensitive. A DBNull or null name converts to "" and so
            // reaches processEmptyBOS.
            switch (Convert.ToString(this.exportInfo["DISPLAY_NAME"]))
            {
                case "BOSTAFF": return processBoStaffBOS();
                case "BOCLTGRP": return processBocltgrpBOS();
                case "BORSKLVL": return processBorsklvlBOS();
                case "BOLVLDEF": return processBolvldefBOS();
                case "BOSVRCHG": return processBosvrchgBOS();
                case "BOGLEXRT": return processBoglexrtBOS();
            }
            

			return processEmptyBOS();

		}

		//-----------------------------------------------------------------------
		private int processBoStaffBOS()
		{
			return exportQuery("SELECT staff_code, staff_name FROM bostaff ORDER BY staff_code");
		}

		//-----------------------------------------------------------------------
		private int processBocltgrpBOS()
		{
			return exportQuery("SELECT group_code, group_name FROM bocltgrp ORDER BY group_code");
		}

		//-----------------------------------------------------------------------
		private int processBorsklvlBOS()
		{
			return exportQuery("SELECT risk_level, risk_desc FROM borsklvl ORDER BY risk_level");
		}

		//-----------------------------------------------------------------------
		private int processBolvldefBOS()
		{
			return exportQuery("SELECT level_code, level_desc FROM bolvldef ORDER BY level_code");
		}

		//-----------------------------------------------------------------------
		private int processBosvrchgBOS()
		{
			return exportQuery("SELECT charge_code, charge_desc, rate FROM bosvrchg ORDER BY charge_code");
		}

		//-----------------------------------------------------------------------
		private int processBoglexrtBOS()
		{
			return exportQuery("SELECT ccy, rate FROM boglexrt ORDER BY ccy");
		}

		//-----------------------------------------------------------------------
		private int exportQuery(string a_sql)
		{
			// The query runs before the file is touched, so a failing query leaves the file as it
			// was.
			System.Data.DataTable l_table = dbEngine.qeryDataTable(a_sql);
			lib.util.CSVUtil l_csv = new lib.util.CSVUtil();
			l_csv.export_file = this.processFile;
			l_csv.export_table = l_table;
			l_csv.exportTable();
			return l_table.Rows.Count;
		}

		//-----------------------------------------------------------------------
		private int processEmptyBOS()
		{
			// WriteAllText creates the file, or overwrites an existing one with zero bytes, so an
			// earlier export does not survive an unknown name.
			System.IO.File.WriteAllText(this.processFile, "");
			return 0;
		}
	}
}
