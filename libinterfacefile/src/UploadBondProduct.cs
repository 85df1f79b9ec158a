/*
 * Loads bond data from an xlsx workbook into the profile row itself. Each accepted spreadsheet
 * line becomes a new row from importInfo.addRow(), filled under fixed column names, and callers
 * read the result through getParamRow(). DISPLAY_NAME picks the reader: the GTS run layout scans
 * every sheet that has the right headings, and the historical layout reads one price history from
 * the first sheet. process() returns 1 whichever branch runs, also when the name matches neither.
 */
using System;

namespace lib.interfaceFile
{
	public class UploadBondProduct : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow importInfo;
		private DateTime l_date;
		private System.IO.FileInfo l_fileInfo;
		lib.service.IDBEngine dbEngine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}

		//-----------------------------------------------------------------------
		public UploadBondProduct(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.importInfo = a_importInfo;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			// Exact, case-sensitive comparison of the profile's DISPLAY_NAME against the two
			// layouts.
			if (this.importInfo["DISPLAY_NAME"].ToString() == "UPLOAD GTS EXCEL RUN")
			{
				this.processGTSExcelRUN();
			} else if (this.importInfo["DISPLAY_NAME"].ToString() == "UPLOAD HISTORICAL PRICE EXCEL GTS")
            {
				this.processHistoricalPriceExcelGTS();
			}
			

			return 1;
		}

		//-----------------------------------------------------------------------
		private int processGTSExcelRUN()
		{
			lib.managedXLSX.XlsxFile excelReader = new lib.managedXLSX.XlsxFile(this.processFile);
			excelReader.disableSharedStrings();
			// The loop counts sheets from 1, but setWorkingSheet takes an index from 0, hence
			// sheetIdx-1.
			for (int sheetIdx = 1; sheetIdx <= excelReader.WorkbookInfo.SheetCount; sheetIdx++)
			{
				excelReader.setWorkingSheet(sheetIdx-1);

				// A sheet is read only when cell (1,1) is "Security No" and cell (1,2) is "Khmer
				// Security No"; other sheets are skipped whole. Cells are addressed as (row,
				// column).
				if(excelReader.getCellString(1, 1) == "Security No" && excelReader.getCellString(1, 2) == "Khmer Security No")
                {
					// Data is read from row 20 to the sheet's last row; the rows between the
					// heading and row 20 are never read.
					for (int l_row = 20; l_row <= excelReader.WorkingWorksheetDimension.EndRow; l_row++)
					{
						String l_security_no = Convert.ToString(excelReader.getCellValue(l_row, 1));

						// A text "C" in column 2, trimmed and in either case, marks a line to
						// skip. The check compares the cell type's name, so a cell that is not
						// text never causes a skip.
						if (excelReader.getCellType(l_row, 2).ToString() == "System.String")
                        {
							if (excelReader.getCellString(l_row, 2).Trim().ToUpper() == "C")
							{
								continue;
							}
						}

						// Lines with a blank security number are skipped, which also drops empty
						// rows up to the sheet's end.
						if (l_security_no.Trim().Length <= 0)
						{
							continue;
						}

						// The row is added after the skip checks, so skipped lines leave no row in importInfo.
						lib.data.ParameterRow l_row_data = this.importInfo.addRow();

						// SECURITY_NO keeps the raw cell value, while the other nine columns go
						// through filterValue.
						l_row_data["SECURITY_NO"] = excelReader.getCellValue(l_row, 1);
						l_row_data["KHMER_SECURITY_NO"] = filterValue(excelReader.getCellValue(l_row, 2));
						l_row_data["COUPON"] = filterValue(excelReader.getCellValue(l_row, 3));
						l_row_data["SECURITY_LEVEL"] = filterValue(excelReader.getCellValue(l_row, 4));
						l_row_data["TENOR"] = filterValue(excelReader.getCellValue(l_row, 5));
						l_row_data["ISSUE_DATE"] = filterValue(excelReader.getCellValue(l_row, 6));
						l_row_data["MATURITY_DATE"] = filterValue(excelReader.getCellValue(l_row, 7));
						l_row_data["LAST_COUPON_DATE"] = filterValue(excelReader.getCellValue(l_row, 8));
						l_row_data["YEARS_TO_MATURITY"] = filterValue(excelReader.getCellValue(l_row, 9));
						l_row_data["ACCRUED_INT_DAYS"] = filterValue(excelReader.getCellValue(l_row, 10));
					}
				}
			}
			excelReader.stopReader();
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processHistoricalPriceExcelGTS()
		{
			lib.managedXLSX.XlsxFile excelReader = new lib.managedXLSX.XlsxFile(this.processFile);
			excelReader.disableSharedStrings();
			try
			{
				excelReader.setWorkingSheet(0);

				// B1 holds the date, B2 the product and B3 the security number. Convert.ToDateTime
				// parses the cell text with the current culture and throws FormatException when it
				// is not a date; the finally block still stops the reader.
				DateTime l_date = Convert.ToDateTime(Convert.ToString(excelReader.getCellValue(1, 2)));
				string l_productId = Convert.ToString(excelReader.getCellValue(2, 2));
				string l_security_no = Convert.ToString(excelReader.getCellValue(3, 2));

				// Every row from 6 to the sheet's last row becomes a record that shares the three
				// header values. Blank rows are not skipped.
				for (int l_row = 6; l_row <= excelReader.WorkingWorksheetDimension.EndRow; l_row++)
				{
					lib.data.ParameterRow l_row_data = this.importInfo.addRow();

					l_row_data["PRODUCT_ID"] = l_productId;
					l_row_data["SECURITY_NO"] = l_security_no;
					l_row_data["HISTORICAL_DATE"] = l_date;

					l_row_data["INDICATIVE_YIELD"] = filterValue(excelReader.getCellValue(l_row, 1));
					l_row_data["CLEAN_PRICE"] = filterValue(excelReader.getCellValue(l_row, 2));
					l_row_data["DIRTY_PRICE"] = filterValue(excelReader.getCellValue(l_row, 3));
					l_row_data["ACCRUED_INT"] = filterValue(excelReader.getCellValue(l_row, 4));
				}
			}
			finally
			{
				excelReader.stopReader();
			}
			return 1;
		}



		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}

		//-----------------------------------------------------------------------
		private object filterValue(object a_val)
		{
			// Null and "-" become "". A Double is returned before the "-0.00" test, so a numeric
			// cell is never blanked; only the text "-0.00" is. For example " - " gives "", the
			// text "-0.00" gives "", and the number 0.0 is kept.
			if (null == a_val)
			{
				return "";
			}
			else if (a_val.ToString().Trim() == "-")
			{
				return "";
			}
			else if (a_val.GetType().ToString() == "System.Double")
			{
				return a_val;
			}
			else if (a_val.ToString().Trim() == "-0.00")
			{
				return "";
			}
			else return a_val;
		}
	}
}
