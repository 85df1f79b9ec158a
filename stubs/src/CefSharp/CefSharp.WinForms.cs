// Stand-in for CefSharp.WinForms (the Chromium browser control): a plain control that shows the
// address it was given as text and keeps the objects bound to it and the scripts run on it, so a
// test can read what the page would show and call a bound object as the page would.
using System.Collections.Generic;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class CefSettings
    {
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public class ChromiumWebBrowser : TextBox, IWebBrowser
    {
        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Multiline = true;
            ReadOnly = true;
            Load(address);
        }

        public string Address { get; private set; }

        public IDownloadHandler DownloadHandler { get; set; }

        /// <summary>The objects bound for the page's script, by name.</summary>
        public Dictionary<string, object> BoundObjects { get; } = new Dictionary<string, object>();

        /// <summary>The scripts run on the page, oldest first.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public void Load(string url)
        {
            Address = url;
            Text = url;
        }

        public void RegisterJsObject(string name, object objectToBind)
        {
            BoundObjects[name] = objectToBind;
        }
    }
}
