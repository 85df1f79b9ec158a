/*
 * Builds a fixed-layout notification file for one statement date. process() loads that date's
 * statement_notification rows and loads every template from statement_notification_template into a
 * language → site → code map. For each row it writes a 10-digit zero-padded sequence, a
 * 5-character channel, a recipient field fitted to 100 bytes and the filled-in template text.
 * Template lookup maps the row's language to a supported one and builds the code from channel and
 * stmt_type. An entry with the same code in the XML config named by PARAMETER_CODE1 replaces the
 * database text; that XML is read on the first matched lookup and kept for the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace lib.interfaceFile
{
	/// <summary>
	/// Statement notification export: each notification of the day (table statement_notification)
	/// is written to the file as one line, its text from the site's and language's e-mail or SMS
	/// template; nothing is sent.
	/// </summary>
	public class ExportStatementNotificationsQUASATIX : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		private DateTime l_date;
		private System.IO.FileInfo l_fileInfo;
		/// <summary>
		/// Filled by collectTemplates; getTemplate reads it without a null check, so it must be
		/// filled before the first lookup.
		/// </summary>
		private IDictionary l_templates;
		/// <summary>
		/// Null until the first lookup that finds a database template; getQuasatixTemplate then
		/// reads it once and reuses it for every later row.
		/// </summary>
		private QuasatixEmailTemplateConfig l_templateConfig;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public ExportStatementNotificationsQUASATIX(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_exportInfo)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.exportInfo = a_exportInfo;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
			List<System.Data.Common.DbParameter> l_params = l_engine.createParameterList();
			// Only the date part is bound, so a sysdate carrying a time of day still matches the
			// rows stored for that day.
			l_params.Add(l_engine.createParameter("stmt_date", this.l_date.Date));
			System.Data.DataTable l_rows = l_engine.qeryDataTable("SELECT * FROM statement_notification WHERE stmt_date = @stmt_date ORDER BY client_code, notify_type", l_params);
			// Must run before the loop, because getTemplate reads l_templates directly.
			this.collectTemplates();

			// StreamWriter(path) creates or overwrites the file and writes UTF-8; the using block
			// flushes and closes it even when a row throws. An empty result still leaves an empty
			// file.
			using (System.IO.StreamWriter l_writer = new System.IO.StreamWriter(this.processFile))
			{
				foreach (System.Data.DataRow l_row in l_rows.Rows)
				{
					// Any notify_type other than exactly "EMAIL" is handled as SMS, both for the
					// channel field and for the template lookup.
					bool l_isEmail = Convert.ToString(l_row["notify_type"]) == "EMAIL";
					string l_lang = Convert.ToString(l_row["lang"]);
					// Every column of the row is converted to a string (DBNull gives "") and
					// becomes a placeholder value, so a template can use {client_code} or any
					// other column name.
					IDictionary l_data = new Hashtable();
					foreach (System.Data.DataColumn l_col in l_rows.Columns)
						l_data[l_col.ColumnName] = Convert.ToString(l_row[l_col]);
					NotificationTemplate l_template = this.getStatementTemplate(Convert.ToString(l_row["site_id"]), l_lang, Convert.ToString(l_row["stmt_type"]), l_isEmail);
					string l_recipient = Convert.ToString(l_row["recipient"]);

					// Each field is fixed-width, and getFixedLengthData pads on the left: sequence
					// 123 becomes "0000000123", "SMS" becomes "  SMS", and "EMAIL" fills its 5
					// characters exactly. A longer value keeps only its last characters.
					l_writer.Write(this.getFixedLengthData(Convert.ToString(this.getSequence()), 10, '0'));
					l_writer.Write(this.getFixedLengthData(l_isEmail ? "EMAIL" : "SMS", 5));
					// The recipient is padded with 100 spaces and cut to the character count that
					// getDataByteLength returns, so the field spans 100 bytes as lib.Util counts
					// them. An empty recipient gives a count of 0 and writes nothing for this
					// field.
					l_writer.Write((l_recipient + new string(' ', 100)).Substring(0, this.getDataByteLength(l_recipient, 100)));
					// When no template matches, getTemplate returns one with null content, and the
					// line ends after the recipient with an empty text.
					l_writer.WriteLine(this.convertTemplateContent(l_template.content, l_lang, l_data));
				}
			}
			return l_rows.Rows.Count;
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.exportInfo;
		}

		//-----------------------------------------------------------------------
		private int getSequence()
		{
			lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
			// The engine is asked for a value of seq_statement_notification once for each line
			// written.
			return Convert.ToInt32(l_engine.getCurrentSeq("seq_statement_notification", 1));
		}

		//-----------------------------------------------------------------------
		private string getEmailLang(string a_lang)
		{
			// EN and CH are kept as they are. Any other code, empty included, is replaced by the
			// profile's PARAMETER_CODE2, and e-mail templates are then looked up under that
			// language.
			string l_lang = a_lang;
			switch (a_lang)
			{
				case "EN":
				case "CH":
					break;
				default:
					l_lang = Convert.ToString(this.exportInfo["PARAMETER_CODE2"]);
					break;
			}

			return l_lang;
		}

		//-----------------------------------------------------------------------
		private string getSmsLang(string a_lang)
		{
			// SMS accepts EN, CH and KH; any other code, for example "FR", falls back to CH.
			string l_lang = a_lang;
			switch (a_lang)
			{
				case "EN":
				case "CH":
				case "KH":
					break;
				default:
					l_lang = "CH";
					break;
			}

			return l_lang;
		}

		//-------------------------------------------------------------------
		private int getDataByteLength(string a_data, int a_maxByteCount)
		{
			// Returns how many characters of a_data to take so that, after padding with spaces,
			// the text spans a_maxByteCount bytes as lib.Util counts them. When the byte count
			// already equals the maximum, the whole string is taken.
			int bytesCount = lib.Util.getDataByteLength(a_data);
			
			if (bytesCount == 0)
				return 0;
			
			if (bytesCount == a_maxByteCount)
				return a_data.Length;
			
			// When the text is too long, characters are dropped from the end, each one's byte
			// count is subtracted, and this stops once the total fits; the remaining character
			// count is returned.
			if (bytesCount > a_maxByteCount)
			{
				int l_strIndex = a_data.Length;
				while (bytesCount > a_maxByteCount)
				{
					bytesCount -= lib.Util.getDataByteLength(l_strIndex > 0 ? a_data.Substring(l_strIndex - 1, 1) : " ");
					l_strIndex--;
				}

				return l_strIndex;
			}

			// When the text is too short, each added space counts as one byte, so the result is
			// a_data.Length plus the missing bytes. For example, 3 characters counted as 5 bytes
			// under a maximum of 100 give 3 + 95 = 98.
			string l_newData = a_data;
			while (bytesCount < a_maxByteCount)
			{
				l_newData += " ";
				bytesCount += 1;
			}

			return l_newData.Length;
		}

		//-------------------------------------------------------------------
		private string getFixedByteLengthData(string a_data, int a_byteCount, int a_len)
		{
			int i;
			string l_paddedData;
			string l_newData;
			bool addNewChar;

			if (lib.Util.getDataByteLength(a_data) == a_len)
				return a_data;

			addNewChar = true;
			l_paddedData = a_data;
			while (lib.Util.getDataByteLength(l_paddedData) < a_byteCount)
			{
				if (lib.Util.getDataByteLength(l_paddedData) == (a_byteCount - 1))
				{
					l_paddedData = l_paddedData + " ";
				}
				else
				{
					l_paddedData = (addNewChar ? " " : "") + l_paddedData + (addNewChar ? "" : " ");
				}

				addNewChar = !addNewChar;
			}

			l_newData = "";
			bool hitNonSpace = false;
			for (i = 0; i < l_paddedData.Length && l_newData.Length < a_len; i++)
			{
				if (!hitNonSpace)
				{
					if (l_paddedData[i] != ' ')
					{
						hitNonSpace = true;
						l_newData += l_paddedData[i];
					}
				}
				else
				{
					l_newData += l_paddedData[i];
				}
			}

			return l_newData;
		}

		//-------------------------------------------------------------------
		private string getFixedLengthData(string a_data, int a_len)
		{
			// Pads with spaces on the left; the four-argument overload does the work, including
			// truncation.
			return this.getFixedLengthData(a_data, a_len, ' ');
		}

		//-----------------------------------------------------------------------
		private string getFixedLengthData(string a_data, int a_len, char a_pad)
		{
			return this.getFixedLengthData(a_data, a_len, a_pad, false);
		}

		//-----------------------------------------------------------------------
		private string getFixedLengthData(string a_data, int a_len, char a_pad, bool a_padRight)
		{
			string l_newData;

			// A null value is treated as empty, which yields a_len pad characters.
			if (a_data == null)
				a_data = "";

			l_newData = "";
			// Always builds exactly a_len characters. With left padding, position i takes a data
			// character once the remaining width a_len - i fits inside the data, so "ABCDEF" at
			// width 3 gives "DEF". With right padding, characters are copied from the start and
			// the pad follows, so longer data keeps its first a_len characters.
			for (int i = 0; i < a_len; i++)
			{
				if (!a_padRight && a_len - i <= a_data.Length)
				{
					l_newData += a_data[a_data.Length - (a_len - i)];
				}
				else
				{
					if (a_padRight)
					{
						if (i < a_data.Length)
						{
							l_newData += a_data[i];
						}
						else
						{
							l_newData += a_pad;
						}
					}
					else l_newData += a_pad;
				}
			}

			return l_newData;
		}

		//-----------------------------------------------------------------------
		private void collectTemplates()
		{
			// language -> site -> template code -> template
			lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
			// The map is rebuilt on every call, replacing whatever an earlier call had loaded.
			this.l_templates = new Hashtable();
			foreach (System.Data.DataRow l_row in l_engine.qeryDataTable("SELECT lang, site_id, template_code, content FROM statement_notification_template").Rows)
			{
				// A later row with the same language, site and code overwrites an earlier one, so
				// the last row read wins.
				string l_lang = Convert.ToString(l_row["lang"]), l_site = Convert.ToString(l_row["site_id"]);
				if (!this.l_templates.Contains(l_lang))
					this.l_templates[l_lang] = new Hashtable();
				IDictionary l_sites = (IDictionary)this.l_templates[l_lang];
				if (!l_sites.Contains(l_site))
					l_sites[l_site] = new Hashtable();
				((IDictionary)l_sites[l_site])[Convert.ToString(l_row["template_code"])] = new NotificationTemplate { content = Convert.ToString(l_row["content"]) };
			}
		}

		//-----------------------------------------------------------------------
		private void collectTemplateFormats()
		{
			// the template formats are an XML file (TemplateList/Template) named by PARAMETER_CODE1; without one there are none
			string l_config = Convert.ToString(this.exportInfo["PARAMETER_CODE1"]);
			// Without a file name the config's list is still non-null, so the lookup loop finds
			// nothing. Errors in reading the file or its XML propagate to the caller.
			this.l_templateConfig = string.IsNullOrEmpty(l_config) ? new QuasatixEmailTemplateConfig()
				: (QuasatixEmailTemplateConfig)lib.util.Library.readObjectFromXml(System.IO.File.ReadAllText(l_config), typeof(QuasatixEmailTemplateConfig), null);
		}

		//-----------------------------------------------------------------------
		private QuasatixEmail_Template getQuasatixTemplate(string a_templateCode)
		{
			// The config is loaded lazily, once per job instance. The first entry whose
			// TemplateCode matches exactly wins, and null is returned when none matches.
			if (null == this.l_templateConfig)
				this.collectTemplateFormats();

			QuasatixEmail_Template l_matched = null;
			foreach (QuasatixEmail_Template l_template in this.l_templateConfig.TemplateList)
			{
				if (a_templateCode == l_template.TemplateCode)
				{
					l_matched = l_template;
					
					break;
				}
			}

			return l_matched;
		}

		//-----------------------------------------------------------------------
		private string convertTemplateContent(string a_format, string a_lang, IDictionary a_data)
		{
			// each {name} in the template is the notification's value of that name
			string l_content = a_format ?? "";
			// Each "{column}" is replaced by that column's value. Placeholders with no matching
			// column stay in the text as written, because Replace is exact and case-sensitive.
			foreach (DictionaryEntry l_entry in a_data)
				l_content = l_content.Replace("{" + l_entry.Key + "}", Convert.ToString(l_entry.Value));
			return l_content;
		}

		//-----------------------------------------------------------------------
		private NotificationTemplate getStatementTemplate(string a_site, string a_lang, string a_stmtType, bool a_isEmailTemplate)
		{
			string l_emailLang = this.getEmailLang(a_lang);

			// The code is the channel prefix followed by stmt_type, so stmt_type MONTHLY looks up
			// EMAILMONTHLY or SMSMONTHLY. E-mail and SMS map the language differently.
			return a_isEmailTemplate ? this.getTemplate(a_site, "EMAIL" + a_stmtType, l_emailLang) : this.getTemplate(a_site, "SMS" + a_stmtType, this.getSmsLang(a_lang));
		}

		//-----------------------------------------------------------------------
		private NotificationTemplate getTemplate(string a_site, string a_templateCode, string a_lang)
		{
			// Starts from an empty template, so a miss on language, site or code returns an object
			// with null content rather than null.
			NotificationTemplate l_noti_template = new NotificationTemplate();

			if (this.l_templates.Contains(a_lang))
			{
				IDictionary l_templateSites = (IDictionary)this.l_templates[a_lang];
				if (l_templateSites.Contains(a_site))
				{
					IDictionary l_templateMatched = (IDictionary)l_templateSites[a_site];
					// A database entry must exist before anything matches; an XML entry alone
					// never supplies text. When both exist, the XML TemplateContent replaces the
					// database content.
					if (l_templateMatched.Contains(a_templateCode))
					{
						QuasatixEmail_Template l_emailTemplate = this.getQuasatixTemplate(a_templateCode);

						l_noti_template.encoding = "";
						l_noti_template.isHtmlContent = false;
						l_noti_template.subject = "";
						l_noti_template.content = null == l_emailTemplate ? ((NotificationTemplate)l_templateMatched[a_templateCode]).content : l_emailTemplate.TemplateContent;
					}
				}
			}

			return l_noti_template;
		}

		//-------------------------------------------------------------------
		public class NotificationTemplate
        {
			public string subject;
			/// <summary>
			/// Of these fields, process() reads only content, which is the value filled in from the
			/// database or the XML config.
			/// </summary>
			public string content;
			public string content1;
			public string content2;

			public string encoding;
			public bool isHtmlContent;
		}

		//-------------------------------------------------------------------
		public class QuasatixEmailTemplateConfig
		{
			/// <summary>
			/// Serialised as a TemplateList element that holds Template elements.
			/// </summary>
			[XmlArray("TemplateList")]
			[XmlArrayItem("Template", typeof(QuasatixEmail_Template))]
			public List<QuasatixEmail_Template> TemplateList;

			//-------------------------------------------------------------------
			public QuasatixEmailTemplateConfig()
			{
				// Creating the list here means a config built without any XML, or XML with no
				// TemplateList element, can still be looped over.
				this.TemplateList = new List<QuasatixEmail_Template>();
			}
			
		}

		//-------------------------------------------------------------------
		public class QuasatixEmail_Template
		{
			public string NotifyCode;
			/// <summary>
			/// Matched exactly against the EMAIL/SMS codes built in getStatementTemplate;
			/// TemplateContent then replaces the database text.
			/// </summary>
			public string TemplateCode;
			public string TemplateContent;
		}
	}
}
