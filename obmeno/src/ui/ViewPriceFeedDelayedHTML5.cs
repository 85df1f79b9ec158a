/*
 * Embeds a Chromium browser in a price-feed view and loads a delayed-quote page. The page is
 * chosen by the client's current language from three feature URL templates. Each template is
 * expanded with an empty value map, and unknown languages fall back to the English one. The view
 * keeps the same pending-command field and 50 ms UI-thread polling thread as its siblings, but no
 * script object is registered here. The AES and Rijndael helpers take part in none of this file's
 * loading steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using CefSharp.WinForms;
using CefSharp;
using System.Security.Cryptography;
using obmeno.control;
using lib.service;
using lib.control;


namespace obmeno.ui
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ViewPriceFeedDelayedHTML5 : ViewPriceFeed
    {
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private ChromiumWebBrowser CBrowser;
        private System.Threading.Thread commandThread;
        private System.ComponentModel.IContainer components;
        private OrderInputFormFactory orderInputViewFactory = new OrderInputFormFactory();
        /// <summary>
        /// The sentinel "DONE" marks that no command is waiting. Any other value is handed to
        /// processCommand by the polling thread and then reset.
        /// </summary>
        private string command_pending = "DONE";
        /// <summary>
        /// Splits a size written as "width,height". For example, "640,480" calls init(640, 480)
        /// after the chained constructor has already loaded the page at 610 by 390.
        /// </summary>
        public ViewPriceFeedDelayedHTML5(String a_size) : this()
        {
            init(lib.util.Library.toInt(a_size.Split(new char[]{','})[0]),lib.util.Library.toInt(a_size.Split(new char[]{','})[1]));
        }

        public ViewPriceFeedDelayedHTML5()
        {
            InitializeComponent();
            init(610, 390);
            try
            {
                if (!Cef.IsInitialized)
                {
                    Cef.Initialize(new CefSettings());
                }
                // The binding flag is set before the browser is created, as in the other views,
                // even though this view registers no script object.
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                // Load below replaces this initial address whenever the template lookup succeeds.
                CBrowser = new ChromiumWebBrowser("http://quotes.example/q_/login")
                {
                    Dock = DockStyle.Fill
                };
                tableLayoutPanel.Controls.Add(CBrowser);
                
                // This default is overwritten in every branch below, so the chosen URL comes only
                // from the language test.
                string ls_url = obmeno.info.OBMENOClientInfo.CurrentFeature.UrlDelayQuote_big5;
                string ls_lang = lib.info.ClientInfo.CurrentLanguage;

                // The map is empty, so convertTemplate gets no values to substitute.
                IDictionary map1 = new Hashtable();
                // Language codes are compared exactly. For example, "gb" selects the gb template,
                // and any code other than eng, big5 or gb takes the English template.
                if (ls_lang == "eng")
                {
                    ls_url = lib.convert.TemplateConvertor.convertTemplate(obmeno.info.OBMENOClientInfo.CurrentFeature.UrlDelayQuote_eng,map1);
                }
                else if(ls_lang == "big5")
                {
                   ls_url = lib.convert.TemplateConvertor.convertTemplate(obmeno.info.OBMENOClientInfo.CurrentFeature.UrlDelayQuote_big5,map1);
                }
                else if(ls_lang == "gb")
                {
                    ls_url = lib.convert.TemplateConvertor.convertTemplate(obmeno.info.OBMENOClientInfo.CurrentFeature.UrlDelayQuote_gb,map1);
                }
                else
                {
                    ls_url = lib.convert.TemplateConvertor.convertTemplate(obmeno.info.OBMENOClientInfo.CurrentFeature.UrlDelayQuote_eng,map1);
                }
                
                // The whole URL is logged here, because this page carries no token.
                debugOut("on load url = " + ls_url);
                CBrowser.Load(ls_url);
            }
            catch (Exception e1)
            {
                // A failed template lookup or load is only logged, and the polling thread still
                // starts.
                debugOut("exception {0}", e1.Message);

            }
           
            commandThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.processCommandCron));
            commandThread.Start();
        }

        /// <summary>
        /// Loops until its own thread is aborted. When a command is pending, it posts a UI-thread
        /// callback that swaps the field back to "DONE" atomically and passes the previous value to
        /// processCommand.
        /// </summary>
        public void processCommandCron()
        {
            while (commandThread.IsAlive)
            {

                if (command_pending != "DONE")
                {
                    this.BeginInvoke(new MethodInvoker(
                    delegate()
                    {
                        String command_tmp = System.Threading.Interlocked.Exchange(ref command_pending, "DONE");
                        processCommand(command_tmp);
                        return;
                    }
                    ));
                }
                System.Threading.Thread.Sleep(50);
            } 
        }

        /// <summary>
        /// A plain assignment, so only the most recent value between polls is delivered.
        /// </summary>
        public void updateCommand(String a_command)
        {
            command_pending = a_command;
        }

        /// <summary>
        /// Encrypts UTF-8 text with Rijndael in CBC mode, using a 32-byte key derived from the pass
        /// phrase by PasswordDeriveBytes with no salt and the class IV. It returns Base64.
        /// </summary>
        public string sEncrypt(string plainText, string passPhrase)
        {
            byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            PasswordDeriveBytes passwordKey = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = passwordKey.GetBytes(keysize / 8);
            using (RijndaelManaged sm_cryptic = new RijndaelManaged())
            {
                sm_cryptic.Mode = CipherMode.CBC;
                using (ICryptoTransform encryptor = sm_cryptic.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                            cryptoStream.FlushFinalBlock();
                            return Convert.ToBase64String(memoryStream.ToArray());
                        }
                    }
                }
            }
        }
       
        private void debugOut(object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Aborting the thread on exit is the only way processCommandCron's loop ends.
        /// </summary>
        private void ViewPriceFeedDelayedHTML5_BeforeExit(object sender, CancelEventArgs e)
        {
            if (commandThread != null && commandThread.IsAlive)
            {
                commandThread.Abort();
            }
        }

        private void tableLayoutPanel_SizeChanged(object sender, EventArgs e)
        {

        }

        #region "Create Crypto"
        private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("YOUR_RIJNDAEL_IV");
        private const int keysize = 256;

        /// <summary>
        /// Derives a 16-byte AES key with PBKDF2, using 65536 iterations and a fixed salt, and sets
        /// a fixed IV. Output is therefore repeatable for the same key and input.
        /// </summary>
        private static ICryptoTransform GetCryptoTransform(AesCryptoServiceProvider csp, bool encrypting, String key)
        {
            //Cipher mode CBC
            csp.Mode = CipherMode.CBC;

            csp.Padding = PaddingMode.PKCS7; //Padding set PKCS7

            String salt = "YOUR_SALT";
            String iv = "YOUR_IV_16_BYTES";          

            Rfc2898DeriveBytes rfc2898Bytes= new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(salt), 65536);
            Byte[] keyBytes = rfc2898Bytes.GetBytes(128 / 8);

            csp.IV = Encoding.UTF8.GetBytes(iv);
            csp.Key = keyBytes;

            if (encrypting)
                return csp.CreateEncryptor();
            else
                return csp.CreateDecryptor();
        }

        /// <summary>
        /// Encrypts the UTF-8 input in a single final block with PKCS7 padding and returns Base64,
        /// repeating the key derivation on every call.
        /// </summary>
        public string AESEncrypt(string raw, String key)
        {
            using (AesCryptoServiceProvider csp = new AesCryptoServiceProvider())
            {
                ICryptoTransform encryptor = GetCryptoTransform(csp, true, key);
                byte[] src = System.Text.Encoding.UTF8.GetBytes(raw);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(src, 0, src.Length));
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            // ViewPriceFeedDelayedHTML5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ViewPriceFeedDelayedHTML5";
            this.Size = new System.Drawing.Size(100, 100);
            this.BeforeExit += new System.ComponentModel.CancelEventHandler(this.ViewPriceFeedDelayedHTML5_BeforeExit);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
