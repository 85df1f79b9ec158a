using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace lib.util
{
    /// <summary>Plain conversions, the XML form of settings objects and the debug log.</summary>
    public static class Library
    {
        /// <summary>Null, DBNull and an empty text are empty.</summary>
        public static bool isEmpty(object a_value)
        {
            return a_value == null || a_value == DBNull.Value || Convert.ToString(a_value, CultureInfo.InvariantCulture).Length == 0;
        }

        /// <summary>The text as a whole number; an empty text is 0.</summary>
        public static int toInt(string a_value)
        {
            return isEmpty(a_value) ? 0 : int.Parse(a_value.Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>The value as text; null and DBNull are "".</summary>
        public static string toString(object a_value)
        {
            return isEmpty(a_value) ? "" : Convert.ToString(a_value, CultureInfo.InvariantCulture);
        }

        public static string toXml(object a_value)
        {
            using (StringWriter l_writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(a_value.GetType()).Serialize(l_writer, a_value);
                return l_writer.ToString();
            }
        }

        /// <summary>The object that toXml wrote; a_extraTypes (may be null) names the types it holds besides its own.</summary>
        public static object readObjectFromXml(string a_xml, Type a_type, Type[] a_extraTypes)
        {
            if (isEmpty(a_xml))
            {
                return null;
            }
            XmlSerializer l_serializer = a_extraTypes == null ? new XmlSerializer(a_type) : new XmlSerializer(a_type, a_extraTypes);
            using (StringReader l_reader = new StringReader(a_xml))
            {
                return l_serializer.Deserialize(l_reader);
            }
        }

        /// <summary>One line in the log: the sender's type, then the message formatted with a_args.</summary>
        public static void debugOut(object a_sender, object a_msg, params object[] a_args)
        {
            string l_text = Convert.ToString(a_msg, CultureInfo.InvariantCulture);
            if (a_args != null && a_args.Length > 0)
            {
                l_text = string.Format(CultureInfo.InvariantCulture, l_text, a_args);
            }
            Logger.logInfo((a_sender as Type ?? a_sender.GetType()).Name + ": " + l_text);
        }
    }
}
