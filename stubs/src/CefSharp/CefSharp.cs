// Stand-in for CefSharp (the embedded Chromium browser; its renderer is not rebuilt here): the
// setup calls, the download-handler interfaces and the script call as the client uses them.
using CefSharp.WinForms;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Marks CEF as set up; there is no renderer process to start.</summary>
        public static bool Initialize(CefSettings a_settings)
        {
            IsInitialized = true;
            return true;
        }
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public interface IWebBrowser { }

    public interface IRequestContext { }

    public interface IBrowser
    {
        void CloseBrowser(bool forceClose);
    }

    public interface IBeforeDownloadCallback
    {
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback { }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
        public bool IsComplete { get; set; }
        public bool IsCancelled { get; set; }
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public static class WebBrowserExtensions
    {
        /// <summary>Keeps the script on the browser (Scripts); nothing runs it.</summary>
        public static void ExecuteScriptAsync(this ChromiumWebBrowser a_browser, string a_script)
        {
            a_browser.Scripts.Add(a_script);
        }
    }
}
