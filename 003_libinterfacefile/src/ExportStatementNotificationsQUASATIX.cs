using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace lib.interfaceFile
{
	/// <summary>
	/// Statement notification export; process() returns 1 at once, and the template and padding
	/// helpers below are not called from it.
	/// </summary>
	public class ExportStatementNotificationsQUASATIX : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		private DateTime l_date;
		private System.IO.FileInfo l_fileInfo;
		private IDictionary l_templates;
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
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.exportInfo;
		}

		//-----------------------------------------------------------------------
		private int getSequence()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private string getEmailLang(string a_lang)
		{
			string l_lang = a_lang;
			switch (a_lang)
			{
				case "EN":
				case "CH":
					break;
				default:
					// Any language other than EN or CH falls back to PARAMETER_CODE2; a null value
					// gives an empty string.
					l_lang = Convert.ToString(this.exportInfo["PARAMETER_CODE2"]);
					break;
			}

			return l_lang;
		}

		//-----------------------------------------------------------------------
		private string getSmsLang(string a_lang)
		{
			string l_lang = a_lang;
			switch (a_lang)
			{
				case "EN":
				case "CH":
				case "KH":
					break;
				default:
					// SMS accepts KH as well, and any other code becomes CH.
					l_lang = "CH";
					break;
			}

			return l_lang;
		}

		//-------------------------------------------------------------------
		private int getDataByteLength(string a_data, int a_maxByteCount)
		{
			int bytesCount = lib.Util.getDataByteLength(a_data);
			
			if (bytesCount == 0)
				return 0;
			
			if (bytesCount == a_maxByteCount)
				return a_data.Length;
			
			if (bytesCount > a_maxByteCount)
			{
				int l_strIndex = a_data.Length;
				while (bytesCount > a_maxByteCount)
				{
					// When the index passes zero, a space's byte length is subtracted so the loop
					// can still end.
					bytesCount -= lib.Util.getDataByteLength(l_strIndex > 0 ? a_data.Substring(l_strIndex - 1, 1) : " ");
					l_strIndex--;
				}

				return l_strIndex;
			}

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
				// When one byte is left, the space always goes on the right.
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

			if (a_data == null)
				a_data = "";

			l_newData = "";
			for (int i = 0; i < a_len; i++)
			{
				if (a_len - i <= a_data.Length)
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
			
		}

		//-----------------------------------------------------------------------
		private void collectTemplateFormats()
		{
			
		}

		//-----------------------------------------------------------------------
		private QuasatixEmail_Template getQuasatixTemplate(string a_templateCode)
		{
			// collectTemplateFormats has an empty body, so l_templateConfig stays null and the
			// foreach below throws.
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
			return a_format;
		}

		//-----------------------------------------------------------------------
		private NotificationTemplate getStatementTemplate(string a_site, string a_lang, string a_stmtType, bool a_isEmailTemplate)
		{
			string l_emailLang = this.getEmailLang(a_lang);

			// The SMS template is also looked up with the email language, not getSmsLang.
			return a_isEmailTemplate ? this.getTemplate(a_site, "EMAIL" + a_stmtType, l_emailLang) : this.getTemplate(a_site, "SMS" + a_stmtType, l_emailLang);
		}

		//-----------------------------------------------------------------------
		private NotificationTemplate getTemplate(string a_site, string a_templateCode, string a_lang)
		{
			// Returns empty defaults when the language, site or code is not found, so callers get
			// a template object, never null.
			NotificationTemplate l_noti_template = new NotificationTemplate();

			if (this.l_templates.Contains(a_lang))
			{
				IDictionary l_templateSites = (IDictionary)this.l_templates[a_lang];
				if (l_templateSites.Contains(a_site))
				{
					IDictionary l_templateMatched = (IDictionary)l_templateSites[a_site];
					if (l_templateMatched.Contains(a_templateCode))
					{
						QuasatixEmail_Template l_emailTemplate = this.getQuasatixTemplate(a_templateCode);

						l_noti_template.encoding = "";
						l_noti_template.isHtmlContent = false;
						l_noti_template.subject = "";
						// Text from the XML config is used first; the stored template content is
						// used only when the code has no config entry.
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
			public string content;
			public string content1;
			public string content2;

			public string encoding;
			public bool isHtmlContent;
		}

		//-------------------------------------------------------------------
		public class QuasatixEmailTemplateConfig
		{
			[XmlArray("TemplateList")]
			[XmlArrayItem("Template", typeof(QuasatixEmail_Template))]
			public List<QuasatixEmail_Template> TemplateList;

			//-------------------------------------------------------------------
			public QuasatixEmailTemplateConfig()
			{

			}
			
		}

		//-------------------------------------------------------------------
		public class QuasatixEmail_Template
		{
			public string NotifyCode;
			public string TemplateCode;
			public string TemplateContent;
		}
	}
}
