using System.Collections;
using System.Text.RegularExpressions;
using lib.util;

namespace lib.convert
{
    public static class TemplateConvertor
    {
        /// <summary>The template with each ${name} replaced by a_values[name]; a name a_values lacks stays as written.</summary>
        public static string convertTemplate(string a_template, IDictionary a_values)
        {
            return Regex.Replace(a_template, @"\$\{(\w+)\}",
                l_match => a_values.Contains(l_match.Groups[1].Value) ? Library.toString(a_values[l_match.Groups[1].Value]) : l_match.Value);
        }
    }
}
