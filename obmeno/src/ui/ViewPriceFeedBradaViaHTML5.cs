/*
 * Hosts an embedded Chromium browser in the view, logs the page in with an encrypted token, and
 * passes commands from the page back to the view. The constructor fetches a token over HTTP,
 * AES-encrypts the user's remark fields, and loads the page with the combined result in the query
 * string. Page script calls external.processCommand, which stores the text through updateCommand.
 * A background thread polls that slot every 50 ms and hands the command to processCommand on the
 * UI thread. SetProductToPriceFeed works in the other direction and calls ChangeStock in the page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using lib.data;
using lib.control;
using obmeno.data;
using obmeno.info;
using lib.info;
using lib.util;
using lib.convert;
using lib.service;
using System.Net;
using System.IO;
using CefSharp;
using CefSharp.WinForms;
using System.Threading;


namespace obmeno.ui
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class ViewPriceFeedBradaViaHTML5 : obmeno.ui.ViewPriceFeed
    {
        const int keysize = 256;
        private static readonly byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes("tu89geji340t89u2");
        private obmeno.control.OrderInputFormFactory orderInputViewFactory = new obmeno.control.OrderInputFormFactory();

        /// <summary>
        /// Expects a_size as "width,height", so "800,600" gives init(800, 600). The chained
        /// constructor has already called init with the defaults, so init runs twice. A string
        /// without a comma throws on the [1] index.
        /// </summary>
        public ViewPriceFeedBradaViaHTML5(string a_size) : this()
        {
            // parent form should send these parameters in.

            this.init(Library.toInt(a_size.Split(',')[0]), Library.toInt(a_size.Split(',')[1]));
        }

        public ViewPriceFeedBradaViaHTML5()
        {
            this.InitializeComponent();

            // for default use (test)
            this.init(640,460);

            // Any failure in browser setup, the token request or encryption is only logged.
            // Construction still completes and the command thread still starts, so CBrowser can be
            // null afterwards, which SetProductToPriceFeed checks.
            try
            {
                // CEF can be initialized once per process, so only the first view created applies
                // its settings here and later views reuse them.
                if (!Cef.IsInitialized)
                {
                    var settings = new CefSettings();

                    Cef.Initialize(settings);
                }

                // Must be set before RegisterJsObject, whose legacy binding is what page script
                // reaches as the global "external" object.
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                // This start address is replaced by the Load call at the end of the block.
                this.CBrowser = new ChromiumWebBrowser("/obmeno.web/RTQuotes_BradaVia.aspx");
                this.CBrowser.Dock = DockStyle.Fill;
                // A page script call to external.processCommand(text) ends in updateCommand, which
                // stores text as the pending command.
                CBrowser.RegisterJsObject("external", new ProcessComdClassBradaVia(this));
                this.tableLayoutPanel.Controls.Add(this.CBrowser);

                String vWebControlBaseUrl = "/obmeno.web/RTQuotes.aspx";

                // Sets the protocol for the whole process and has to happen before the request
                // below opens its connection.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                String strGetTokenurl = "/obmeno.web/Web2/app/probe.aspx?action=PelvodexQuoteGetToken";

                // Synchronous GET on the constructing thread, so the constructor blocks until the
                // server answers or the request throws.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(base.getBaseWebUrl() + strGetTokenurl);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string strxmlGetToken = reader.ReadToEnd();
                response.Close();

                debugOut("UrlPelvodexQuoteGetToken received, length = " + strxmlGetToken.Length);

                System.Collections.IDictionary id_strlist = ((lib.service.ISecurityService)lib.service.ObjectRepository.getServerService(ServiceNames.SECURITY)).getUserRemarks();

                string qsUser = "";
                string qsPwd = "";
                string qsToken = "";
                String qsLang = "";

                qsUser = AESEncrypt(lib.util.Library.toString(id_strlist["BRADAVIA_RTQUOTE_USER"]), "YOUR_QUOTE_PASSPHRASE");
                // A password entry that isEmpty reports as empty is encrypted as "" instead of its
                // raw value.
                qsPwd = AESEncrypt(lib.util.Library.toString(lib.util.Library.isEmpty(id_strlist["BRADAVIA_RTQUOTE_PWD"]) ? "" : id_strlist["BRADAVIA_RTQUOTE_PWD"]), "YOUR_QUOTE_PASSPHRASE");
                qsLang = AESEncrypt(lib.info.ClientInfo.CurrentLanguage, "YOUR_QUOTE_PASSPHRASE");

                // The segments are joined with "#####": token T, user U, password P and language L
                // give "T#####U#####P#####L". The whole string is then encrypted again, so every
                // field except the raw token ends up encrypted twice.
                qsToken = strxmlGetToken + "#####" + qsUser + "#####" + qsPwd + "#####" + qsLang;
                qsToken = AESEncrypt(qsToken, "YOUR_QUOTE_PASSPHRASE");

                // The Base64 output contains '+', '/' and '=', so it is escaped before it goes
                // into the query string.
                vWebControlBaseUrl = vWebControlBaseUrl + "?site=" + lib.info.AppInfo.CurrentSecuritySession.site_id + "&iv=BRADAVIA&GTSToken=" + Uri.EscapeDataString(qsToken);
                String html5url = base.getBaseWebUrl() + vWebControlBaseUrl;
                // Masks the escaped token so it does not reach the debug log.
                debugOut("on load url = " + html5url.Replace(Uri.EscapeDataString(qsToken), "***"));

                this.CBrowser.Load(html5url);
            }
            catch (System.Exception e)
            {
                debugOut("exception {0}", e.Message);
            }

            // Started after the try block, so polling runs even when page setup failed.
            this.commandThread = new Thread((new ThreadStart(processCommandCron)));
            this.commandThread.Start();
        }

        /// <summary>
        /// Runs on the background thread and keeps looping until BeforeExit aborts the thread. On
        /// each 50 ms tick that finds a pending command, it posts a delegate to the UI thread, and
        /// the slot is reset there.
        /// </summary>
        public void processCommandCron()
        {
            while (commandThread.IsAlive)
            {
                if (this.command_pending != "DONE")
                {
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        // Reads and resets the slot in one atomic step. A command that
                        // updateCommand stores just after this point stays pending for the next
                        // tick.
                        var command = Interlocked.Exchange(ref this.command_pending, "DONE");
                        {
                            this.processCommand(command);
                        }
                    }));
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Overwrites instead of queuing. If two commands arrive within one polling interval, only
        /// the later one is processed. "DONE" marks an empty slot.
        /// </summary>
        public void updateCommand(String a_command)
        {
            this.command_pending = a_command;
        }

        /// <summary>
        /// Uses Rijndael in CBC mode with a 32-byte (256-bit) key from PasswordDeriveBytes with no
        /// salt, plus the fixed initVectorBytes, and returns Base64. Its output cannot be read with
        /// the AESEncrypt scheme, and the reverse also holds.
        /// </summary>
        public string sEncrypt(string plainText, string passPhrase)
        {
            var valueBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            var key = new System.Security.Cryptography.PasswordDeriveBytes(passPhrase, null);

            using (var rijndaelManaged = new System.Security.Cryptography.RijndaelManaged { Mode = System.Security.Cryptography.CipherMode.CBC })
            using (var encryptor = rijndaelManaged.CreateEncryptor(key.GetBytes(32), initVectorBytes))
            using (var memoryStream = new System.IO.MemoryStream())
            using (var writer = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
            {
                writer.Write(valueBytes, 0, valueBytes.Length);
                // Writes the padded last block. Reading memoryStream before this call would miss
                // that final block.
                writer.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this,a_msg, a_param);
        }

        /// <summary>
        /// Ends the polling thread so it stops posting to this control once the view exits.
        /// </summary>
        void ViewPriceFeedQuotePowerHTML5_BeforeExit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.commandThread.IsAlive)
            {
                this.commandThread.Abort();
            }
        }
        private void tableLayoutPanel_SizeChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Derives a 16-byte AES-128 key with PBKDF2 (65536 iterations, fixed salt) and sets a
        /// fixed 16-byte IV. The same key string and plaintext therefore always give the same
        /// ciphertext. The derivation runs on every call, and the constructor calls it four times.
        /// </summary>
        private static System.Security.Cryptography.ICryptoTransform GetCryptoTransform(
        System.Security.Cryptography.AesCryptoServiceProvider csp
        , bool encrypting, string key)
        {
            csp.Mode = System.Security.Cryptography.CipherMode.CBC;
            csp.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            var spec = new System.Security.Cryptography.Rfc2898DeriveBytes(System.Text.Encoding.UTF8.GetBytes(key),
                System.Text.Encoding.UTF8.GetBytes("Hz@sReY@"), 65536);
            var aesKey = spec.GetBytes(16); // creates 128 length key
            csp.IV = System.Text.Encoding.UTF8.GetBytes("Awd8siodjSdsd98x");
            csp.Key = aesKey;

            return encrypting ? csp.CreateEncryptor() : csp.CreateDecryptor();
        }
        public string AESEncrypt(string raw, string key)
        {

            using (var csp = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                var encryptor = GetCryptoTransform(csp, true, key);
                var inputBuffer = System.Text.Encoding.UTF8.GetBytes(raw);
                // Returns Base64 of the PKCS7-padded ciphertext. For example, a 5-byte input pads
                // to one 16-byte block, which gives 24 Base64 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length));
            }
        }

        /// <summary>
        /// Does nothing if the browser was never created.
        /// </summary>
        public override void SetProductToPriceFeed(string a_exchange, string a_product_code)
        {
            if (this.CBrowser != null)
            {
                // Backslashes are doubled before quotes are escaped, so the backslash added for a
                // quote is not doubled again. For example, O'K becomes O\'K and stays inside the
                // single-quoted literal. A null code becomes "".
                string safeCode = (a_product_code ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                string script = "ChangeStock('" + safeCode + "');";
                // Runs asynchronously; nothing here waits for the script or reads its result.
                CBrowser.ExecuteScriptAsync(script);
            }
        }
    }
}
