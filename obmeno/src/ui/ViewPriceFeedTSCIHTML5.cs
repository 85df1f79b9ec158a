/*
 * Opens the TSCI quote page in an external browser process instead of an embedded one. The
 * constructor builds the same kind of encrypted token address as the QuotePower view, using the
 * TSCI_USER and TSCI_PWD settings and iv=TSCI. It stores the address in Dest_Url, and
 * OpenUrlByBrowser launches the browser executable at a fixed path with it and positions that
 * window. Every Paint of the panel then calls CloseForm, which runs the before-exit step and,
 * unless it is cancelled, closes the form. The command slot, the polling thread and
 * ProcessComdClassTSCI work as in the QuotePower view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CefSharp.WinForms;
using System.Text;
using System.Threading;
using CefSharp;
using System.ComponentModel;
using lib.util;
using System.IO;
using System.Net;
using obmeno.control;
using System.Security.Cryptography;
using lib.service;
using lib.info;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace obmeno.ui
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ViewPriceFeedTSCIHTML5 : ViewPriceFeed
    {
        /// <summary>
        /// Win32 call that moves and resizes a top-level window by handle and repaints it when
        /// bRepaint is true; it returns false on failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        private OrderInputFormFactory orderInputViewFactory = new OrderInputFormFactory();
        private TableLayoutPanel tableLayoutPanel;
        private ChromiumWebBrowser CBrowser;
        private System.ComponentModel.IContainer components = null;

        private const int keysize = 256;

        /// <summary>
        /// Full address with the token; the constructor sets it before OpenUrlByBrowser reads it as
        /// the process argument.
        /// </summary>
        private String Dest_Url;

        private String command_pending = "DONE";
        private Thread commandThread = null;

        public ViewPriceFeedTSCIHTML5(String a_size) : this()
        {
            init(Library.toInt(a_size.Split(',')[0]), Library.toInt(a_size.Split(',')[1]));
        }

        public ViewPriceFeedTSCIHTML5()
        {
            this.InitializeComponent();
            init(610, 390);
            try
            {
                if (!Cef.IsInitialized)
                {
                    CefSharp.WinForms.CefSettings settings = new CefSharp.WinForms.CefSettings();
                    // Lets secure pages load insecure subresources, but it takes effect only if
                    // this view is the first to initialize CEF in the process.
                    settings.CefCommandLineArgs.Add("allow-running-insecure-content", "1");
                    Cef.Initialize(settings);
                }

                CefSharpSettings.LegacyJavascriptBindingEnabled = true;

                String targetUrl = "/obmeno.web/RTQuotes.aspx";

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                String sendUrl = "/obmeno.web/Web2/app/probe.aspx?action=PelvodexQuoteGetToken";

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(base.getBaseWebUrl() + sendUrl);
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                // Token text from the probe request, placed first in the joined string below.
                string tokenStr = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                httpResponse.Close();

                IDictionary usersetting = ((ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY)).getUserRemarks();

                String gts_token = "";
                String enc_lang = "";
                String enc_user = "";
                String enc_pwd = "";

                // Each credential and the language are encrypted separately, and then the joined
                // string is encrypted again, as in the QuotePower view.
                enc_user = AESEncrypt(Library.toString(usersetting["TSCI_USER"]), "ENCRYPTION_KEY_PLACEHOLDER");
                enc_pwd = AESEncrypt(Library.toString(usersetting["TSCI_PWD"]), "ENCRYPTION_KEY_PLACEHOLDER");
                enc_lang = AESEncrypt(ClientInfo.CurrentLanguage, "ENCRYPTION_KEY_PLACEHOLDER");

                gts_token = tokenStr + "#####" + enc_user + "#####" + enc_pwd + "#####" + enc_lang;

                gts_token = AESEncrypt(gts_token, "ENCRYPTION_KEY_PLACEHOLDER");

                targetUrl = targetUrl + "?site=" + AppInfo.CurrentSecuritySession.site_id + "&iv=TSCI&GTSToken=" + Uri.EscapeDataString(gts_token);

                String full_url = this.getBaseWebUrl() + targetUrl;
                debugOut("on load url = " + full_url.Split('?')[0]);

                Dest_Url = full_url;
                // Throws FileNotFoundException when the executable is absent; the catch logs it
                // and no browser opens.
                this.OpenUrlByBrowser();
            }
            catch (Exception ex)
            {
                debugOut("exception {0}", ex.Message);
            }

            commandThread = new Thread(processCommandCron);
            commandThread.Start();
        }

        private void OpenUrlByBrowser()
        {
            string path = @"C:\Program Files\Internet Explorer\iexplore.exe";
            if (File.Exists(path))
            {
                Process IEProcess = new Process();
                ProcessStartInfo IESInfo = new ProcessStartInfo();
                IESInfo.FileName = path;
                // The full address, query included, is the only command-line argument.
                IESInfo.Arguments = Dest_Url;
                IEProcess.StartInfo = IESInfo;
                IEProcess.Start();

                IESInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Gives the new process a quarter second to create its main window;
                // MainWindowHandle is zero if it has none yet, and MoveWindow then has no window
                // to move.
                Thread.Sleep(250);
                IntPtr windowHandle = IEProcess.MainWindowHandle;
                // Places the window at the screen's top-left corner, 630 by 430 pixels.
                MoveWindow(IEProcess.MainWindowHandle, 0, 0, 630, 430, true);

                IESInfo.WindowStyle = ProcessWindowStyle.Normal;
            }
            else
            {
                throw new FileNotFoundException(path);
            }
        }

        /// <summary>
        /// Runs the close sequence: a fresh CancelEventArgs goes to the base onBeforeExit, and
        /// closeForm and onAfterExit are called only if Cancel is still false afterwards. Any
        /// exception is swallowed so a failed close never leaves the Paint handler.
        /// </summary>
        private void CloseForm()
        {
            try
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                base.onBeforeExit(this, e);
                if (!e.Cancel)
                {
                    base.closeForm();
                    base.onAfterExit(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wired to the panel's Paint in InitializeComponent, so closing starts as soon as the
        /// panel is drawn, after the constructor has already launched the external browser.
        /// </summary>
        protected void ViewPriceFeedTSCIHTML5_Paint(object sender, PaintEventArgs e)
        {
            this.CloseForm();
        }

        public void processCommandCron()
        {

            // Loops until BeforeExit aborts the thread, checking the slot every 50 ms.
            while (commandThread.IsAlive)
            {

                if (this.command_pending != "DONE")
                {
                    this.BeginInvoke((MethodInvoker)delegate ()
                    {
                        // Runs on the UI thread and takes the command while resetting the slot to
                        // DONE in one atomic step.
                        String command = Interlocked.Exchange(ref this.command_pending, "DONE");
                        this.processCommand(command);
                    });
                }

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Overwrites any command the poll has not yet picked up.
        /// </summary>
        public void updateCommand(String a_command)
        {
            this.command_pending = a_command;
        }

        /// <summary>
        /// Fixed 16-byte IV (16 ASCII characters) for sEncrypt, matching the 128-bit Rijndael
        /// block.
        /// </summary>
        private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("tu89geji340t89u2");

        public string sEncrypt(String plainText, String passPhrase)
        {
            // convert strings into byte arrays
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // 32-byte key from PasswordDeriveBytes without a salt; Rijndael keeps its default
            // 128-bit block and PKCS7 padding.
            var key = new PasswordDeriveBytes(passPhrase, null).GetBytes(keysize / 8);

            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;

                using (var encryptor = symmetricKey.CreateEncryptor(key, initVectorBytes))
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // Needed so the final padded block reaches memoryStream before the
                            // array is read.
                            cryptoStream.FlushFinalBlock();
                            // Convert our ciphertext into a base64 string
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

        /// <summary>
        /// Stops the polling thread when closing begins.
        /// </summary>
        private void ViewPriceFeedTSCIHTML5_BeforeExit(object sender, System.ComponentModel.CancelEventArgs e)
        {

            if (commandThread.IsAlive)
            {
                commandThread.Abort();
            }
        }


        private void tableLayoutPanel_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// AES-128-CBC with PKCS7: a 16-byte key from 65536 PBKDF2 iterations over key and the
        /// fixed salt, and a fixed 16-byte IV, so equal inputs encrypt identically.
        /// </summary>
        private static ICryptoTransform GetCryptoTransform(AesCryptoServiceProvider csp, Boolean encrypting, String key)
        {
            csp.Mode = CipherMode.CBC;
            csp.Padding = PaddingMode.PKCS7;
            String SALT = "SALT_PLACEHOLDER";
            String InitVector = "Awd8siodjSdsd98x";
            var pdb = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(key),
                Encoding.UTF8.GetBytes(SALT), 65536);
            byte[] secretKey = pdb.GetBytes(16);

            csp.IV = Encoding.UTF8.GetBytes(InitVector);
            csp.Key = secretKey;

            if (encrypting)
                return csp.CreateEncryptor();
            else
                return csp.CreateDecryptor();
        }

        /// <summary>
        /// UTF-8 in, one padded AES pass, Base64 out; e.g. a 2-byte input becomes one 16-byte
        /// block, which is 24 Base64 characters.
        /// </summary>
        public String AESEncrypt(String raw, String key)
        {
            using (AesCryptoServiceProvider csp = new AesCryptoServiceProvider())
            {
                ICryptoTransform encrypter = GetCryptoTransform(csp, true, key);
                byte[] rawBytes = Encoding.UTF8.GetBytes(raw);
                return Convert.ToBase64String(encrypter.TransformFinalBlock(rawBytes, 0, rawBytes.Length));
            }
        }

        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.tableLayoutPanel.Paint += new PaintEventHandler(this.ViewPriceFeedTSCIHTML5_Paint);
            // 
            // ViewPriceFeedTSCIHTML5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ViewPriceFeedTSCIHTML5";
            this.Size = new System.Drawing.Size(100, 100);
            this.BeforeExit += new System.ComponentModel.CancelEventHandler(this.ViewPriceFeedTSCIHTML5_BeforeExit);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Adapter that hands command text from its caller to the view's updateCommand.
    /// </summary>
    public class ProcessComdClassTSCI
    {
        private ViewPriceFeedTSCIHTML5 view;
        /// <summary>
        /// Construtor
        /// </summary>
        public ProcessComdClassTSCI(ViewPriceFeedTSCIHTML5 view)
        {
            this.view = view;
        }

        /// <summary>
        /// execute the command
        /// </summary>
        public void processCommand(string a_command)
        {
            // Only stores the command; execution waits for the next poll.
            view.updateCommand(a_command);
        }
    }
}
