/*
 * Hosts an embedded Chromium quote page, logs it in with an encrypted token, and passes commands
 * from the page back into the view. The constructor fetches a web token and reads quote
 * credentials from the database or the user's remarks. It encrypts each part and then the joined
 * message with AESEncrypt, and loads the page with the result as GTSToken. Page script calls
 * external.processCommand, which only stores the text in command_pending. A background thread
 * polls that slot every 50 ms and runs processCommand on the UI thread. SetProductToPriceFeed
 * sends product changes the other way, except while a page command is being handled.
 */
using CefSharp;
using lib.data;
using lib.info;
using lib.service;
using lib.ui.appform;
using lib.util;
using obmeno.bget;
using obmeno.business;
using obmeno.control;
using obmeno.data;
using obmeno.info;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace obmeno.ui
{
    [ComVisible(true)]
    public class ViewPriceFeedAAStockHTML5 : ViewPriceFeed
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        CefSharp.WinForms.ChromiumWebBrowser CBrowser;
        /// <summary>
        /// True from when the polling thread sees a pending command until the UI thread has run it.
        /// SetProductToPriceFeed skips ChangeStock during that time, so a product change made while
        /// handling a page command is not sent back to the page.
        /// </summary>
        bool quotingPriceToOrder;

        OrderInputFormFactory orderInputViewFactory = new OrderInputFormFactory();

        /// <summary>
        /// "DONE" marks the slot as empty. The slot holds one command, so if several arrive within
        /// one 50 ms poll, only the last one runs.
        /// </summary>
        string command_pending = "DONE";

        public ViewPriceFeedAAStockHTML5(string a_size) : this()
        {
            // a_size is "width,height", so "800,600" calls init(800, 600). By this point the
            // chained default constructor has already loaded the page at 610 by 390, and this call
            // only resizes it.
            init(Library.toInt((a_size.Split(new char[] { ',' }))[0]), Library.toInt((a_size.Split(new char[] { ',' }))[1]));
        }

        public ViewPriceFeedAAStockHTML5()
        {
            InitializeComponent();
            init(610, 390);

            try
            {
                // CEF can be initialized only once per process, so later views reuse the runtime
                // that is already running.
                if (!CefSharp.Cef.IsInitialized)
                {
                    CefSharp.Cef.Initialize(new CefSharp.WinForms.CefSettings());
                }

                // RegisterJsObject below depends on legacy binding, so this must be set before
                // that call.
                CefSharp.CefSharpSettings.LegacyJavascriptBindingEnabled = true;

                CBrowser = new CefSharp.WinForms.ChromiumWebBrowser("/obmeno.web/RTQuotes_AAStocks_HKFrame_Delay.aspx")
                {
                    Dock = DockStyle.Fill,
                };

                // Exposed as "external", so page script reaches ProcessComdClass.processCommand
                // through that name.
                CBrowser.RegisterJsObject("external", new ProcessComdClass(this));

                tableLayoutPanel.Controls.Add(CBrowser);

                string url = OBMENOClientInfo.CurrentCommonClientSetting.ServerSetting.UrlRTQuotesAAStock;

                // For this one site id, the configured URL is replaced by the delay page path.
                if (AppInfo.CurrentSecuritySession.site_id == "CALLELIX")
                {
                    url = "/obmeno.web/RTQuotes_AAStocks_HKFrame_Delay.aspx";
                }

                // to remove "Could not create SSL/TLS secure channel." in IIS Server 2008
                ServicePointManager.SecurityProtocol =
                    SecurityProtocolType.Tls12;


                #region new code get web token                
                string urlPelvodexQuoteGetToken = "/obmeno.web/Web2/app/probe.aspx?action=PelvodexQuoteGetToken";
                // The token is fetched relative to getBaseWebUrl, and its text becomes the first
                // field of the message.
                string getTokenResponse = new WebClient().DownloadString(getBaseWebUrl() + urlPelvodexQuoteGetToken);
                #endregion
                IDictionary remarks = ((ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY)).getUserRemarks();
                string message = "";
                string aastock_rtquote_username = "";
                string aastock_rtquote_pwd = "";
                string aastock_language = "";
                // The database is queried only when this flag is on. The first row with iv_code
                // AASTOCK supplies the login and password, and any later match is ignored.
                if (OBMENOClientInfo.CurrentFeature.EnableDzhiMarketData)
                {
                    ParameterRow parameter = new ParameterRow();
                    parameter.addParameter("cacc_user_code", ClientInfo.CurrentLogonUser);

                        parameter.addNullParameter("cacc_user_type");


                    DataTable result = ClientInfo.CurrentDBEngine.retrieveTable("DzhiMktData.GetPriceQuoteAccess", parameter);
                        DataRow row = null;
                        foreach (DataRow dr in result.Rows)
                        {
                            if (dr["iv_code"].ToString() == "AASTOCK")
                            {
                                row = dr;
                                break;
                            }
                        }
                        if (row != null)
                        {
                            //break into token, userid, pwd, language
                            aastock_rtquote_username = AESEncrypt(Library.toString(row["login_id"]), "AES_KEY_PLACEHOLDER");
                            aastock_rtquote_pwd = AESEncrypt(Library.toString(row["password"]), "AES_KEY_PLACEHOLDER");


                        }
                    
                }
                // AESEncrypt never returns an empty string, because even empty input yields one
                // padded block. So this fallback runs only when the flag is off or no row matched,
                // and it then takes the credentials from the user's remarks.
                if (aastock_rtquote_username == "" && aastock_rtquote_pwd == "")
                {
                    aastock_rtquote_username = AESEncrypt(Library.toString(remarks["AASTOCK_RTQUOTE_USER"]), "AES_KEY_PLACEHOLDER");
                    aastock_rtquote_pwd = AESEncrypt(Library.toString(remarks["AASTOCK_RTQUOTE_PWD"]), "AES_KEY_PLACEHOLDER");
                }
                aastock_language = AESEncrypt(ClientInfo.CurrentLanguage, "AES_KEY_PLACEHOLDER");

                // Fields are joined with "#####". The three encrypted fields are Base64 and cannot
                // contain '#'. The joined text is encrypted again and URL-escaped before it goes
                // into GTSToken.
                message = getTokenResponse + "#####" + aastock_rtquote_username + "#####" + aastock_rtquote_pwd + "#####" + aastock_language;
                message = AESEncrypt(message, "AES_KEY_PLACEHOLDER");
                url = url + "?site=" + AppInfo.CurrentSecuritySession.site_id + "&iv=AASTOCK&GTSToken=" + Uri.EscapeDataString(message);

                string CBrowserString = getBaseWebUrl() + url;
                // Only the part before '?' is logged, which keeps the token out of the debug
                // output.
                debugOut("on load url = " + CBrowserString.Split('?')[0]);
                CBrowser.Load(CBrowserString);
            }
            catch (Exception ex)
            {
                // Any failure above is only logged. The page may stay unloaded, and CBrowser stays
                // null if the failure came before it was created.
                debugOut("exception {0}", ex.Message);
            }

            // Started outside the try, so polling runs even if loading failed.
            commandThread = new Thread(new ThreadStart(processCommandCron));
            commandThread.Start();
        }
        
        Thread commandThread;

        public void processCommandCron()
        {
            // IsAlive stays true while this loop runs on the thread itself, so the loop ends only
            // when BeforeExit aborts the thread.
            while (commandThread.IsAlive)
            {
                if (command_pending != "DONE")
                {
                    quotingPriceToOrder = true;
                    // BeginInvoke queues the work on the UI thread and returns without waiting for
                    // it.
                    this.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        // Takes the command and resets the slot in one atomic step. A command
                        // stored after this point waits for the next poll instead of being
                        // overwritten with DONE.
                        string tmpCommand = Interlocked.Exchange(ref command_pending, "DONE");
                        processCommand(tmpCommand);
                        quotingPriceToOrder = false;
                    }));
                }

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Only writes the slot; the polling thread picks the command up within about 50 ms.
        /// </summary>
        public void updateCommand(string a_command)
        {
            this.command_pending = a_command;
        }

/// <summary>
/// Fixed IV used only by sEncrypt.
/// </summary>
private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");

        const int keysize = 256;

        /// <summary>
        /// Derives a 32-byte key (keysize / 8) from the pass phrase with PasswordDeriveBytes and no
        /// salt. Encrypts the UTF-8 text with Rijndael in CBC mode using the fixed IV, and returns
        /// Base64. Its key derivation differs from AESEncrypt's, so the two give different output
        /// for the same inputs.
        /// </summary>
        public string sEncrypt(string plainText, string passPhrase)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = passwordBytes.GetBytes(keysize / 8);

            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.Mode = CipherMode.CBC;
                using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            cryptoStream.FlushFinalBlock();
                            return Convert.ToBase64String(memoryStream.ToArray());
                        }
                    }
                }
            }
        }

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        private void tableLayoutPanel_SizeChanged(object sender, EventArgs e)
        {
        }

        private void ViewPriceFeedAAStockHTML5_BeforeExit(object sender, CancelEventArgs e)
        {
            if (commandThread != null && commandThread.IsAlive)
            {
                // Aborting is the only thing that ends the loop in processCommandCron.
                commandThread.Abort();
            }
        }

        /// <summary>
        /// Derives a 16-byte AES-128 key with PBKDF2 from the UTF-8 bytes of the key, a fixed salt
        /// and 65536 iterations. The UTF-8 bytes of the IV string must total 16 for csp.IV to
        /// accept them. The same key string always gives the same key and IV, so equal plaintexts
        /// encrypt to equal ciphertexts. Every call repeats the full derivation.
        /// </summary>
        static ICryptoTransform GetCryptoTransform(AesCryptoServiceProvider csp, bool encrypting, string key)
        {
            csp.Mode = CipherMode.CBC;
            csp.Padding = PaddingMode.PKCS7;
            string saltValue = "SALT_PLACEHOLDER";
            // Salt bytes must be at least 8 bytes.
            string iv = "IV_PLACEHOLDER16";

            byte[] ivBytes, saltValueBytes;

            saltValueBytes = Encoding.UTF8.GetBytes(saltValue);

            Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(key), saltValueBytes, 65536);

            byte[] aesKey = keyBytes.GetBytes(16);
            ivBytes = Encoding.UTF8.GetBytes(iv);

            csp.IV = ivBytes;
            csp.Key = aesKey;

            if (encrypting)
            {
                return csp.CreateEncryptor();
            }
            return csp.CreateDecryptor();
        }

        /// <summary>
        /// PKCS7 adds 1 to 16 padding bytes, so n input bytes give 16 × (n / 16 + 1) output bytes.
        /// For example, "abc" gives 16 bytes, which is 24 Base64 characters.
        /// </summary>
        public string AESEncrypt(string raw, string key)
        {
            using (AesCryptoServiceProvider csp = new AesCryptoServiceProvider())
            {
                ICryptoTransform encryptor = GetCryptoTransform(csp, true, key);
                byte[] bIn = Encoding.UTF8.GetBytes(raw);
                return Convert.ToBase64String(
                  encryptor.TransformFinalBlock(bIn, 0, bIn.Length));
            }
        }

        public override void SetProductToPriceFeed(string a_exchange, string a_product_code)
        {
            if (CBrowser != null && quotingPriceToOrder == false)
            {
                // Only the product code reaches the page, and a_exchange is not used. For example,
                // "00700" runs ChangeStock('00700');
                string script_string = "ChangeStock('" + a_product_code + "');";
                CBrowser.ExecuteScriptAsync(script_string);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a one-cell table panel docked to fill, which later hosts the browser,
        /// plus the BeforeExit hook that stops the polling thread.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(100, 100);
            this.tableLayoutPanel.TabIndex = 1;
            this.tableLayoutPanel.SizeChanged += new System.EventHandler(this.tableLayoutPanel_SizeChanged);
            // 
            // ViewPriceFeedAAStockHTML5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ViewPriceFeedAAStockHTML5";
            this.Size = new System.Drawing.Size(100, 100);
            this.BeforeExit += new System.ComponentModel.CancelEventHandler(this.ViewPriceFeedAAStockHTML5_BeforeExit);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

    /// <summary>
    /// Object exposed to page script as "external". processCommand only hands the text to
    /// updateCommand and leaves the UI work to the view's polling thread.
    /// </summary>
    public class ProcessComdClass
    {
        ViewPriceFeedAAStockHTML5 view;
        public ProcessComdClass(ViewPriceFeedAAStockHTML5 view)
        {
            this.view = view;
        }
        public void processCommand(string a_command)
        {
            view.updateCommand(a_command);
        }
    }

}
