/*
 * Exports one trade date's rows of cme_audit_trail to a CSV file. The l_header array is used
 * twice: joined into the SELECT list it names the table's columns, and CSVUtil then writes those
 * same names as the heading line, so the file's columns follow the array's order. process() binds
 * the date as a parameter, runs the query, writes the file and returns the row count. From the
 * profile row only the column separator is read.
 */
using System;
using lib.service;
using lib.util;
namespace lib.interfaceFile
{
	/// <summary>
	/// Writes the CME audit trail of the trade date it is given to CSV, under the headings of l_header.
	/// </summary>
	public class CSVCMEExportAuditTrail : IInterfaceFile
	{
		private string processFile;

		/// <summary>
		/// Profile row of the job; process() reads only its column_seperator, and getParamRow hands
		/// the row back to the caller.
		/// </summary>
		private lib.data.ParameterRow importInfo;
		private System.IO.FileInfo l_fileInfo;
		/// <summary>
		/// The date whose audit rows are exported; its time part is dropped when it is bound.
		/// </summary>
		private DateTime tradeDate;
		/// <summary>
		/// Column headings for the audit trail export, kept in output column order.
		/// </summary>
		private static string[] l_header = {
			"Sending Timestamps"
			, "Receiving Timestamps"
			, "Message Direction"
			, "Operator ID"
			, "Self-Match Prevention ID"
			, "Account Number"
			, "Session ID"
			, "Executing Firm ID"
			, "Manual Order Identifier"
			, "Message Type"
			, "Customer Type Indicator"
			, "Origin"
			, "CME Globex Message ID"
			, "Message Link ID"
			, "Order Flow ID"
			, "Spread/Leg Link ID"
			, "Instrument Description"
			, "Market Segment ID"
			, "Client Order ID"
			, "CME Globex Order ID"
			, "Buy/Sell Indicator"
			, "Quantity"
			, "Limit Price"
			, "Stop Price"
			, "Order Type"
			, "Order Qualifier"
			, "IFM Flag"
			, "Display Quantity"
			, "Minimum Quantity"
			, "Country of Origin"
			, "Fill Price"
			, "Fill Quantity"
			, "Cumulative Quantity"
			, "Remaining Quantity"
			, "Aggressor Flag"
			, "Source of Cancellation"
			, "Reject Reason"
			, "Processed Quotes"
			, "Cross ID"
			, "Quote Request ID"
			, "Message Quote ID"
			, "Quote Entry ID"
			, "Bid Price"
			, "Bid Size"
			, "Offer Price"
			, "Offer Size"
		};
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}

		//-----------------------------------------------------------------------
		public CSVCMEExportAuditTrail(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.tradeDate = a_sysdate;
			this.importInfo = a_importInfo;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
			var l_params = l_engine.createParameterList();
			// Binding only the date part lets a run at any hour select that day's rows; a run at
			// 14:30 is matched as 00:00 of the same day.
			l_params.Add(l_engine.createParameter("trade_date", tradeDate.Date));
			CSVUtil l_csv = new CSVUtil();
			l_csv.setColumnSeperator(importInfo.column_seperator);
			// The heading line is switched on with "Y" whatever the profile's header_line says.
			l_csv.setHeaderLine("Y");
			l_csv.export_file = processFile;
			// Each heading is wrapped in backticks so that names with spaces, slashes and hyphens
			// can be selected; the join gives "`Sending Timestamps`, `Receiving Timestamps`, ...".
			// A new heading therefore needs a column of exactly that name in cme_audit_trail.
			l_csv.export_table = l_engine.qeryDataTable("SELECT `" + string.Join("`, `", l_header) + "` FROM cme_audit_trail WHERE trade_date = @trade_date ORDER BY `Sending Timestamps`", l_params);
			l_csv.exportTable();
			return l_csv.export_table.Rows.Count;
		}


		//-----------------------------------------------------------------------
		public string toTitleCase(string str)
		{
			// Lowercasing first matters because TextInfo.ToTitleCase leaves words in all capitals
			// as they are, so "MESSAGE TYPE" becomes "Message Type" only after ToLower. A null
			// input throws.
			return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}
	}
}
