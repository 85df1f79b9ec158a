/*
 * StartedClient starts one lite client on ClientThread with the local WebServer running. xUnit
 * shares that one client across all ClientViewTests tests through IClassFixture and disposes it
 * after the last test. Since controls must be touched on the thread running the message loop,
 * tests reach the UI through ui, until and whenShown. They open views from the main form and match
 * browser addresses against regexes built from WEB, Q and TOKEN. They press keys in product boxes
 * by calling OnKeyDown through reflection, and catch modal dialogs by queueing a check on the UI
 * thread before the action that opens the dialog.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using lib.ui.appform;
using lib.ui.form;
using obmeno.control2;
using obmeno.ui;
using stubs.webserver;
using Xunit;

namespace tests
{
    /// <summary>One client started as StartClientLite starts it, with the web stand-in up.</summary>
    public sealed class StartedClient : IDisposable
    {
        private readonly WebServer m_web = new WebServer();
        /// <summary>
        /// Set once the client's message loop has ended.
        /// </summary>
        private readonly WaitHandle m_ended;
        /// <summary>
        /// Stays null if startup throws.
        /// </summary>
        public UIMainForm main;

        public StartedClient()
        {
            m_web.start(WebServer.DEFAULT_PREFIX);
            // Set in finally, whether startup succeeds or fails, so the constructor never waits
            // for a loop that will not start.
            ManualResetEvent l_started = new ManualResetEvent(false);
            m_ended = ClientThread.run(() =>
            {
                // If startup throws, the error is printed and return skips Application.Run, so
                // m_ended is set at once.
                try { new GTSLiteClientStartup().startup(); main = UIMainForm.activeMainForm; }
                catch (Exception ex) { Console.Error.WriteLine(ex); return; }
                finally { l_started.Set(); }
                Application.Run();
            });
            // Waits at most a minute; no error is raised if startup is still running after that.
            l_started.WaitOne(TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Invoke blocks until the delegate has run on the UI thread, then returns its result as
        /// object, which is cast back to T.
        /// </summary>
        public T ui<T>(Func<T> a_action) { return (T)main.Invoke(a_action); }
        public void ui(Action a_action) { main.Invoke(a_action); }

        /// <summary>Reads a_value on the UI thread until a_done takes it (5 s at most).</summary>
        public T until<T>(Func<T> a_value, Func<T, bool> a_done)
        {
            T l_value = ui(a_value);
            // Up to 100 retries 50 ms apart, about 5 s in all. If a_done never accepts a value,
            // the last value read is returned and the caller's assert fails on it.
            for (int i = 0; i < 100 && !a_done(l_value); i++) { Thread.Sleep(50); l_value = ui(a_value); }
            return l_value;
        }

        /// <summary>Once a form a_match picks is open (a modal one too), runs a_act on it.</summary>
        public void whenShown(Func<Form, bool> a_match, Action<Form> a_act, int a_tries = 100)
        {
            // Posted with BeginInvoke rather than run with Invoke, so it runs from whichever loop
            // is pumping, including the nested loop of a modal form opened by a later call. With
            // no match it sleeps 20 ms on the UI thread and posts itself again, a_tries more times
            // at most.
            main.BeginInvoke(new MethodInvoker(() =>
            {
                Form l_form = Application.OpenForms.Cast<Form>().FirstOrDefault(a_match);
                if (l_form != null) a_act(l_form);
                else if (a_tries > 0) { Thread.Sleep(20); whenShown(a_match, a_act, a_tries - 1); }
            }));
        }

        public void Dispose()
        {
            // Closing the main form ends the loop, which sets m_ended; the web server is stopped
            // only after that wait.
            ui(() => main.Close());
            m_ended.WaitOne(TimeSpan.FromMinutes(1));
            m_web.stop();
        }
    }

    /// <summary>Each view opened from the main form, used as its page or its user uses it.</summary>
    public class ClientViewTests : IClassFixture<StartedClient>
    {
        /// <summary>
        /// WEB_IN_QUERY is WEB percent-encoded, as it appears inside a loginurl parameter.
        /// </summary>
        private const string WEB = "http://127.0.0.1:18080", WEB_IN_QUERY = "http%3A%2F%2F127.0.0.1%3A18080";
        /// <summary>
        /// TOKEN requires GTSToken to be the last parameter and to end the address; a rest of "$"
        /// means the address ends right after the page.
        /// </summary>
        private const string Q = "/obmeno.web/RTQuotes.aspx?site=DEMO&iv=", TOKEN = "&GTSToken=([A-Za-z0-9]|%2B|%2F|%3D)+$";   // base64, URL-encoded
        private readonly StartedClient c;

        public ClientViewTests(StartedClient a_client) { c = a_client; }

        [Theory]
        [InlineData("OBMENO.PriceFeedAAStock", "/obmeno.web/RTQuotes_AAStocks_HKFrame.aspx?site=DEMO&iv=AASTOCK", TOKEN, true, true)]
        [InlineData("OBMENO.PriceFeedBradaVia", Q + "BRADAVIA", TOKEN, true, true)]
        [InlineData("OBMENO.PriceFeedBradaVia_SS", Q + "BRADAVIA_SS", TOKEN, true, true)]
        [InlineData("OBMENO.PriceFeedDZHI", Q + "DZHI&loginurl=" + WEB_IN_QUERY + "%2Fdzhi%2FRTQuote.aspx", TOKEN, false, true)]
        [InlineData("OBMENO.PriceFeedDelayed", "/delayquote/eng/Quote.aspx", "$", false, false)]
        [InlineData("OBMENO.PriceFeedOther", "/otherquote/RTQuote.aspx", "$", false, false)]
        [InlineData("OBMENO.PriceFeedPelvodex", Q + "AYERSQUOTES&loginurl=" + WEB_IN_QUERY + "%2Fayers%2FRTQuote.aspx", TOKEN, false, true)]
        [InlineData("OBMENO.PriceFeedPowerTicker", "/powerticker/RTQuote.aspx?username=demo_pticker&password=demo-pw-3&lang=en", "$", false, true)]
        [InlineData("OBMENO.PriceFeedQuotePower", Q + "QPOWER", TOKEN, true, true)]
        public void aPriceFeedShowsItsPageTakesAProductAndOpensThePagesQuote(string a_function, string a_page, string a_rest, bool a_takesProduct, bool a_bound)
        {
            UIFunctionForm l_form = c.ui(() => c.main.startFunction(a_function));
            ChromiumWebBrowser l_browser = browserOf(l_form.view);
            // Regex.Escape makes the page's "?", "." and "&" match literally, and a_rest then
            // decides how the address must end.
            Assert.Matches("^" + Regex.Escape(WEB + a_page) + a_rest, l_browser.Address);
            // Checks that none of Ssl3, Tls or Tls11 is left enabled in the process-wide protocol
            // setting once the view is open.
            Assert.Equal((SecurityProtocolType)0, ServicePointManager.SecurityProtocol & (SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11));

            c.ui(() => ((ViewPriceFeed)l_form.view).SetProductToPriceFeed("HKEX", "00700"));
            // Feeds that take a product are expected to run exactly one ChangeStock call with the
            // code; the others run no script.
            Assert.Equal(a_takesProduct ? new[] { "ChangeStock('00700');" } : new string[0], l_browser.Scripts);

            Assert.Equal(a_bound, l_browser.BoundObjects.ContainsKey("external"));
            if (a_bound)
            {
                object l_external = l_browser.BoundObjects["external"];
                // Calls processCommand through reflection, since the bound object's type is not
                // known here, as the page would call it.
                l_external.GetType().GetMethod("processCommand").Invoke(l_external, new object[] { "HKEX 00700 B 512.5" });
                // Polls because the order window may open only after the call returns; its first
                // control is expected to show the command text unchanged.
                Assert.Equal("HKEX 00700 B 512.5", c.until(() => orderInputOf(l_form)?.Controls[0].Text, t => t != null));
                c.ui(() => orderInputOf(l_form).Close());
            }
            c.ui(() => l_form.Close());
        }

        [Fact]
        public void tsciHandsItsPageToAnOutsideBrowserAndClosesItsOwnWindow()
        {
            UIFunctionForm l_form = c.ui(() => c.main.startFunction("OBMENO.PriceFeedTSCI"));
            // Dest_Url is private, so it is read through reflection; this view has no browser of
            // its own to read an address from.
            string l_url = (string)typeof(ViewPriceFeedTSCIHTML5).GetField("Dest_Url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_form.view);
            Assert.Matches("^" + Regex.Escape(WEB + Q + "TSCI") + TOKEN, l_url);
            // The view closes its own window after being shown, so the test polls until the form
            // is disposed.
            Assert.True(c.until(() => l_form.IsDisposed, d => d), "the view closes its window once shown");
        }

        [Theory]
        [InlineData(typeof(ViewPriceFeedOtherHTML5), "/otherquote/RTQuote.aspx")]
        [InlineData(typeof(ViewPriceFeedPowerTickerHTML5), "/powerticker/RTQuote.aspx?username=demo_pticker&password=demo-pw-3&lang=en")]
        public void aViewMadeWithASizeHasItsPageAndCloses(Type a_view, string a_page)
        {
            // The string argument "500,300" gives the client size; the form is made on the UI
            // thread but not shown yet.
            UIFunctionForm l_form = c.ui(() => new UIFunctionForm((UIFunctionFormView)Activator.CreateInstance(a_view, "500,300"), "sized"));
            // Combines the address and the size in one string, so either mismatch fails the same
            // assert.
            Assert.Equal(WEB + a_page + " 500,300", browserOf(l_form.view).Address + " " + l_form.ClientSize.Width + "," + l_form.ClientSize.Height);
            c.ui(() => { l_form.Show(); l_form.Close(); });
            // A shown, non-modal form is disposed by Close.
            Assert.True(l_form.IsDisposed);
        }

        [Fact]
        public void theChartLoadsTheChosenProductAndComesBackWhenReopened()
        {
            // RHSID is 32 lowercase hex digits; each load gets a new one, so the NotEqual asserts
            // below show that the chart reloaded.
            string CHART = "^" + Regex.Escape(WEB + "/dzhi/Chart.aspx?pid=DEMO_demo&RHSID=") + "[0-9a-f]{32}$";
            UIFunctionForm l_form = c.ui(() => c.main.startFunction("OBMENO.PriceFeedDZHIChart"));
            TextBoxExchange l_exchange = (TextBoxExchange)find(l_form, "txtExchange");
            TextBoxProduct l_product = (TextBoxProduct)find(l_form, "txtStock");
            ChromiumWebBrowser l_browser = browserOf(l_form.view);
            Assert.Equal("HKEX", c.ui(() => l_exchange.Text));
            Assert.Equal(2, c.ui(() => l_exchange.Items.Count));

            // F1 in the product box, a pick in the lookup, Return
            c.whenShown(f => f is obmeno.common.ViewLookupProduct, f =>
            {
                // Queued before F1 is pressed, so it runs inside the lookup's modal loop: it
                // selects the 00700 row and sets DialogResult, which closes the lookup and hands
                // the product back to the box.
                DataGridView l_grid = f.Controls.OfType<DataGridView>().Single();
                l_grid.CurrentCell = l_grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["product_code"].Value.ToString() == "00700").Cells[0];
                f.DialogResult = DialogResult.OK;
            });
            // OnKeyDown acts on the box only while it is the view's active control, so that is set
            // first; F1 opens the product lookup.
            c.ui(() => { l_form.view.ActiveControl = l_product; key(l_product, Keys.F1); });
            Assert.Equal("00700", c.ui(() => l_product.Text));
            c.ui(() => key(l_product, Keys.Return));
            string l_first = l_browser.Address;
            Assert.Matches(CHART, l_first);

            // another market clears the box; a code typed there loads on leaving the box, another on Search
            c.ui(() => l_exchange.Value = "HKF");
            // Changing the exchange clears the product box.
            Assert.Equal("", c.ui(() => l_product.Text));
            Button l_search = (Button)find(l_form, "button1");
            // Moving ActiveControl to the Search button makes the box lose focus, which loads the
            // typed code without a click.
            c.ui(() => { l_product.Text = "MHIZ5"; l_form.view.ActiveControl = l_search; });
            string l_second = l_browser.Address;
            Assert.Matches(CHART, l_second);
            Assert.NotEqual(l_first, l_second);
            c.ui(() => { l_product.Text = "HSIZ5"; l_search.PerformClick(); });
            Assert.Matches(CHART, l_browser.Address);
            Assert.NotEqual(l_second, l_browser.Address);

            c.ui(() => l_form.Close());
            l_form = c.ui(() => c.main.startFunction("OBMENO.PriceFeedDZHIChart"));
            // A reopened chart is expected to restore the last exchange and product, HKF and
            // HSIZ5, and load them.
            Assert.Equal("HKF HSIZ5", c.ui(() => find(l_form, "txtExchange").Text + " " + find(l_form, "txtStock").Text));
            Assert.Matches(CHART, browserOf(l_form.view).Address);
            c.ui(() => l_form.Close());

            PriceFeedDZHI2 l_feed = new PriceFeedDZHI2();   // the chart session's market and symbol
            l_feed.initMapping();
            l_feed.setExchangeProduct("HKF", "MHIZ5");
            // For the chart session, exchange HKF is expected to map to HKFE while the product id
            // stays MHIZ5.
            Assert.Equal("HKFE MHIZ5", l_feed.mappingExchange + " " + l_feed.mappingProductID);
        }

        [Fact]
        public void theProductBoxNamesAProductAndRefusesAnUnknownOrInactiveOne()
        {
            // Each result is the name label's text, "|", then the message shown (or the product
            // code when the product is valid). The HKF case types the shortcut HSI#1 and expects
            // the box to hold HSIZ5.
            Assert.Equal("TENCENT|00700", leaveProductBox("00700"));
            Assert.Equal("|Product not found.", leaveProductBox("zzz"));
            Assert.Equal("|The product is not active: suspended.", leaveProductBox("08001"));
            Assert.Equal("HANG SENG INDEX DEC25|HSIZ5", leaveProductBox("HSI#1", "HKF"));   // a shortcut
        }

        /// <summary>Types a_code in a product box on a_exchange and leaves it: the name label's text | the message shown, then the code of the product it holds.</summary>
        private string leaveProductBox(string a_code, string a_exchange = "HKEX")
        {
            // Filled on the UI thread by the whenShown callback while the box is being validated.
            string l_message = "";
            bool l_done = false;
            // l_done stops the 50 retries from catching a message box opened after this call has
            // returned.
            c.whenShown(f => !l_done && f.GetType().Name == "MessageBoxForm", f =>
            {
                // msgbox_text is private, so it is read through reflection before the box is
                // closed.
                l_message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                f.Close();
            }, 50);
            string l_shown = c.ui(() =>
            {
                using (Form l_form = new Form())
                {
                    Label l_name = new Label { Dock = DockStyle.Bottom };
                    TextBoxProduct l_box = new TextBoxProduct { exchangeCode = a_exchange, labelName = l_name, Dock = DockStyle.Top };
                    Button l_other = new Button { Dock = DockStyle.Top };
                    l_form.Controls.AddRange(new Control[] { l_other, l_box, l_name });
                    l_form.Show();
                    l_form.ActiveControl = l_box;
                    l_box.Text = a_code;
                    // Leaving the box validates it, and any message box it opens is modal; the
                    // queued whenShown check runs in that box's loop and closes it, so l_message
                    // is filled before the next line runs.
                    l_form.ActiveControl = l_other;
                    // productInfo is read only when the box holds a valid product, so an invalid
                    // code adds nothing after the message.
                    return l_name.Text + "|" + l_message + (l_box.isValidProduct() ? l_box.productInfo["product_code"] : "");
                }
            });
            l_done = true;
            return l_shown;
        }

        private static Control find(UIFunctionForm a_form, string a_name)
        {
            // Searches all descendants and takes the first control with that name; if none
            // matches, indexing the empty array throws.
            return a_form.view.Controls.Find(a_name, true)[0];
        }

        private static Form orderInputOf(Form a_owner)
        {
            // Picks the order window owned by this price-feed form, not one owned by another form.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Order input" && f.Owner == a_owner);
        }

        private static void key(Control a_box, Keys a_key)   // the key pressed in the box
        {
            // OnKeyDown is protected, so it is called through reflection to press the key without
            // real keyboard input.
            typeof(TextBoxProduct).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(a_box, new object[] { new KeyEventArgs(a_key) });
        }

        private static ChromiumWebBrowser browserOf(Control a_parent)
        {
            // Depth first, like ClientStartTests.browserOf: returns the first browser among the
            // descendants, or null.
            return a_parent.Controls.Cast<Control>().Select(l_child => l_child as ChromiumWebBrowser ?? browserOf(l_child)).FirstOrDefault(b => b != null);
        }
    }
}
