/*
 * Starts the lite client on the shared ClientThread UI thread against a local WebServer and opens
 * each price-feed function from the main form in turn. For each one it records the view's type
 * name and the address of its embedded browser, then closes the main form and checks that the
 * message loop ended. Exceptions on the UI thread are stored in a local and asserted on the test
 * thread, because a throw there would not reach xUnit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using lib.ui.appform;
using obmeno.ui;
using stubs.webserver;
using Xunit;

namespace tests
{
    /// <summary>The lite client's start, run as StartClientLite.Main runs it, with the web stand-in up.</summary>
    public class ClientStartTests
    {
        /// <summary>
        /// The order matters: the asserts read l_shown by position, expecting a browser address for
        /// entries 0–8, TSCI at 9 and the DZHI chart at 10.
        /// </summary>
        private static readonly string[] FUNCTIONS =
        {
            "OBMENO.PriceFeedAAStock", "OBMENO.PriceFeedBradaVia", "OBMENO.PriceFeedBradaVia_SS", "OBMENO.PriceFeedDZHI",
            "OBMENO.PriceFeedDelayed", "OBMENO.PriceFeedOther", "OBMENO.PriceFeedPelvodex", "OBMENO.PriceFeedPowerTicker",
            "OBMENO.PriceFeedQuotePower", "OBMENO.PriceFeedTSCI", "OBMENO.PriceFeedDZHIChart",
        };

        [Fact]
        public void theMainFormOpensEachViewAndClosingItEndsTheLoop()
        {
            WebServer l_web = new WebServer();
            l_web.start(WebServer.DEFAULT_PREFIX);
            List<string> l_shown = new List<string>();
            Exception l_error = null;
            // The handle is set when this action returns, which is after Application.Run ends or
            // after an exception is caught.
            WaitHandle l_ui = ClientThread.run(() =>
            {
                try
                {
                    lib.util.GCDetector.start();
                    new GTSLiteClientStartup().startup();
                    UIMainForm l_main = UIMainForm.activeMainForm;
                    // BeginInvoke queues the work, so it runs only once Application.Run below is
                    // pumping messages.
                    l_main.BeginInvoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            foreach (string l_code in FUNCTIONS)
                            {
                                UIFunctionForm l_form = l_main.startFunction(l_code);
                                // Lets pending messages run before the view's controls are
                                // searched for a browser.
                                Application.DoEvents();
                                ChromiumWebBrowser l_browser = browserOf(l_form.view);
                                l_shown.Add(l_form.view.GetType().Name + " " + (l_browser == null ? "-" : l_browser.Address));
                            }
                        }
                        catch (Exception ex)
                        {
                            l_error = ex;
                        }
                        // Runs even after an error, so the loop still ends and the wait below does
                        // not use up its full three minutes.
                        l_main.Close();
                    }));
                    Application.Run();
                }
                catch (Exception ex)
                {
                    l_error = ex;
                }
            });
            // False if the loop had not ended within three minutes.
            bool l_ended = l_ui.WaitOne(TimeSpan.FromMinutes(3));
            l_web.stop();

            Assert.True(l_ended, "closing the main form ends the message loop");
            Assert.Null(l_error);
            Assert.Equal(FUNCTIONS.Length, l_shown.Count);
            // the price feeds show their vendor's page at the web stand-in; TSCI has no browser of its own
            for (int i = 0; i < 9; i++)
            {
                Assert.Contains(" http://127.0.0.1:18080/", l_shown[i]);
            }
            Assert.Equal("ViewPriceFeedTSCIHTML5 -", l_shown[9]);
            Assert.StartsWith("ViewDZHIChart2 ", l_shown[10]);
        }

        /// <summary>
        /// Searches depth first and returns the first ChromiumWebBrowser among the parent's
        /// descendants, or null if there is none.
        /// </summary>
        private static ChromiumWebBrowser browserOf(Control a_parent)
        {
            foreach (Control l_child in a_parent.Controls)
            {
                ChromiumWebBrowser l_browser = l_child as ChromiumWebBrowser ?? browserOf(l_child);
                if (l_browser != null)
                {
                    return l_browser;
                }
            }
            return null;
        }
    }
}
