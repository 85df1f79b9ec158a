// Stand-in for the product's web server (obmeno.web) and the DZHI chart-session endpoint: an
// HttpListener on 127.0.0.1 that gives a fresh token to each quote-token probe and a fresh session
// id to each chart-session request. The client's settings point their base and chart-session
// addresses at it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace stubs.webserver
{
    public class WebServer
    {
        public const string DEFAULT_PREFIX = "http://127.0.0.1:18080/";

        private HttpListener m_listener;

        public static void Main(string[] args)
        {
            string l_prefix = args.Length > 0 ? args[0] : DEFAULT_PREFIX;
            new WebServer().start(l_prefix);
            Console.WriteLine("web stand-in listening on " + l_prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public void start(string a_prefix)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(a_prefix);
            m_listener.Start();
            Thread l_thread = new Thread(serve) { IsBackground = true };
            l_thread.Start();
        }

        public void stop()
        {
            m_listener.Close();
        }

        private void serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext l_context;
                try
                {
                    l_context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;     // the listener was closed
                }
                answer(l_context);
            }
        }

        private static void answer(HttpListenerContext a_context)
        {
            string l_path = a_context.Request.Url.AbsolutePath;
            string l_body = null;
            if (l_path.EndsWith("/obmeno.web/Web2/app/probe.aspx", StringComparison.OrdinalIgnoreCase)
                && a_context.Request.QueryString["action"] == "PelvodexQuoteGetToken")
            {
                l_body = Guid.NewGuid().ToString("N");
            }
            else if (l_path.EndsWith("/dzhi/ChartSession.aspx", StringComparison.OrdinalIgnoreCase) && a_context.Request.HttpMethod == "POST")
            {
                using (StreamReader l_reader = new StreamReader(a_context.Request.InputStream))
                {
                    l_reader.ReadToEnd();
                }
                l_body = Guid.NewGuid().ToString("N");
            }

            a_context.Response.StatusCode = l_body == null ? 404 : 200;
            a_context.Response.KeepAlive = false;
            byte[] l_bytes = Encoding.UTF8.GetBytes(l_body ?? "not found: " + l_path);
            a_context.Response.ContentType = "text/plain; charset=utf-8";
            a_context.Response.ContentLength64 = l_bytes.Length;
            a_context.Response.OutputStream.Write(l_bytes, 0, l_bytes.Length);
            a_context.Response.Close();
        }
    }
}
