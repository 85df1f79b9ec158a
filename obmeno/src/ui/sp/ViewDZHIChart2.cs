/*
 * A stock price chart view that hosts a Chromium browser below an input strip holding an exchange
 * combo, a product box and a Search button. Enter, Search or a validated change calls loadChart,
 * which resolves the product code. setExchangeProduct then passes the code to the price feed,
 * syncs both boxes and loads the feed's chart URL. Any change of market clears the product box and
 * updates its exchangeCode. The exchange and product codes are saved to and restored from XML
 * settings.
 */
using lib.ui.sql;
using obmeno.component;
using obmeno.info;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MyParamRow = lib.data.ParameterRow;

using System.Text;

using System.IO;
using CefSharp;
using CefSharp.WinForms;
using lib.util;

namespace obmeno.ui.sp
{
    // 股價走勢圖
    [ComVisible(true)]
    public class ViewDZHIChart2 : lib.ui.form.UIFunctionFormView, IChart
    {

        private ChromiumWebBrowser CBrowser;
        /// <summary>
        /// Holds the current exchange and product and builds the chart URL; its mapping is set up
        /// in the constructor.
        /// </summary>
        private PriceFeedDZHI2 feed = new PriceFeedDZHI2();


        public ViewDZHIChart2()
        {
            InitializeComponent();

            try
            {
                // Cef is initialized only when it is not already initialized. Any failure in this
                // setup is only written to debug output, and the view is still built.
                var settings = new CefSettings()
                {
                };
                if (!Cef.IsInitialized)
                {
                    Cef.Initialize(settings);
                }
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                // The browser opens at a fixed login page until a chart is chosen and fills the
                // outer panel's next free cell below the input strip.
                CBrowser = new ChromiumWebBrowser("http://quotes.example/q_/login", null)
                {
                    Dock = DockStyle.Fill
                };
                // Downloads from the page go through DownloadHandler below.
                CBrowser.DownloadHandler = new DownloadHandler();
                this.tableLayoutPanel.Controls.Add(this.CBrowser);

                feed.initMapping();
            }
            catch (Exception ex)
            {
                debugOut("exception {0}", ex.Message);
            }
        }

        public override void initializeUI()
        {
            base.initializeUI();
            // The exchange combo is initialized first, filling its default market, so the product
            // box can then copy its lookup key and market.
            txtExchange.initializeUI();

            this.txtStock.lookupExchangeKey = txtExchange.lookupKey;
            this.txtStock.exchangeCode = txtExchange.Text;

            this.tbExit.visible = false;
        }

        //---
        private void debugOut(object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this, a_msg, a_param);
        }

        private void tableLayoutPanel_SizeChanged(object sender, System.EventArgs e)


        {
            
        }

        private void button1_Click(object sender, EventArgs e)
        {
            loadChart();
        }


        private void txtStock_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    loadChart();
                    break;
            }
        }

        public void loadChart()
        {

            try
            {
                // Both boxes must be filled; otherwise nothing loads, but the finally block still
                // refocuses the product box.
                if (!Library.isEmpty(txtStock.Text) && !Library.isEmpty(txtExchange.Text))
                {



                    string exchange_code = txtExchange.Text;
                    string product_code = OBMENOInfo.formatProductCode(exchange_code, txtStock.Text);
                    // The typed code is formatted, its shortcut expanded for the market, and the
                    // result formatted again.
                    string full_code =
                      OBMENOInfo.formatProductCode(exchange_code, OBMENOClientInfo.getProductCodeFromShortcut(exchange_code, product_code));

                    DataRow info = OBMENOClientInfo.getProductByCode(exchange_code, full_code);

                    setExchangeProduct(txtExchange.Text, full_code);
                }



            }
            catch (Exception ex)
            {
                lib.util.ClientLib.errHandle(this, ex);
            }
            finally
            {
                // Runs after a load or an error, leaving the product box focused and selected for
                // the next entry.
                txtStock.SelectAll();
                lib.util.ClientLib.setFocus(this, txtStock);
            }



        }

        private void txtStock_LookupValueChanging(object sender, lib.ui.events.LookupValueChangingEventArgs e)
        {
            // showLookup raises this before it writes the chosen code, so any clearing by the
            // exchange handlers happens before the new code arrives.
            txtStock.exchangeCode = e.selectedRow["exchange_code"].ToString();
            txtExchange.Value = txtStock.exchangeCode;

        }




        protected void setupExchangeInfo(string a_exchange)
        {
            txtStock.exchangeCode = a_exchange;
        }


        public void setExchangeProduct(String a_exchg, String a_product)
        {
                // The feed is updated first, then the boxes are synced, and the URL is read from
                // the feed last.
                feed.setExchangeProduct(a_exchg, a_product);

                // The market is set first, as a change of market clears the product box.
                txtExchange.Text = a_exchg;

                // Fills the product box only when it is empty, so text already there is not
                // replaced.
                if (Library.isEmpty(txtStock.Text))
                {
                    txtStock.Text = a_product;
                }

                setupExchangeInfo(a_exchg);


            CBrowser.Load(feed.getChartUrl());
        }



        private void txtStock_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtStock_Validated(object sender, System.EventArgs e)
        {
            if (txtStock.isValueModified())
            {
                loadChart();
            }
        }

        private void txtExchange_LookupValueChanged(object sender, lib.ui.events.LookupValueChangedEventArgs e)
        {
            string exchangeCode = txtExchange.Text;

            // Changing the market invalidates the product, so the box is cleared and its
            // exchangeCode follows the combo.
            txtStock.clearText();

            setupExchangeInfo(exchangeCode);
        }

        private void txtExchange_ValueChanged(object sender, EventArgs e)
        {
            string exchangeCode = txtExchange.Text;

            txtStock.clearText();

            setupExchangeInfo(exchangeCode);
        }


        public void setChartInput(string a_exchg, string a_product)
        {


            // Clearing first drops the old product's label and valid id before the new values are
            // written.
            txtStock.clearText();

            // The market is set before the product, as its ValueChanged handler clears the box.
            this.txtExchange.Text = a_exchg;
            txtStock.Text = a_product;
            setupExchangeInfo(a_exchg);
        }



        public override string getMiscSettings()
        {
            // Only non-empty values are written; an empty box leaves its field null in the XML.
            Setting setting = new Setting();


            if (!Library.isEmpty(txtStock.Text))
            {
                setting.product_code = txtStock.Text;
            }
            if (!Library.isEmpty(txtExchange.Text))
            {
                setting.exchange_code = txtExchange.Text;
            }


            return Library.toXml(setting);

        }

        // -------- overide functions ---------
        public override void setMiscSettings(string a_setting)
        {
            
            // The chart is restored only when both codes are present; errors are reported and not
            // rethrown.
            var setting = (Setting)Library.readObjectFromXml(a_setting, typeof(Setting), null);

            if (setting != null && !Library.isEmpty(setting.product_code) && !Library.isEmpty(setting.exchange_code))
            {
                try
                {
                    setChartInput(setting.exchange_code, setting.product_code);
                    this.loadChart();
                }
                catch (Exception ex)
                {
                    lib.util.ClientLib.errHandle(this, ex);
                }

            }
        }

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

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button button1;
        protected obmeno.control2.TextBoxProduct txtStock;
        private obmeno.control2.TextBoxExchange txtExchange;

        /// <summary>
        /// Designer layout: the exchange combo, product box and Search button sit in columns 0 to 2
        /// of the strip in the outer panel's top row, and the browser is added later by the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            Janus.Windows.GridEX.GridEXLayout gridEXLayout2 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDZHIChart2));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.txtStock = new obmeno.control2.TextBoxProduct();
            this.txtExchange = new obmeno.control2.TextBoxExchange();
            this.tableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.50808F));
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.172131F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 92.82787F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(681, 488);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.button1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtStock, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtExchange, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(344, 28);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(205, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 22);
            this.button1.TabIndex = 2;
            this.button1.Text = "Search";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtStock
            // 
            this.txtStock.AcceptsReturn = true;
            this.txtStock.Location = new System.Drawing.Point(104, 3);
            this.txtStock.lookupExchangeKey = null;
            this.txtStock.lookupProductKey = null;
            this.txtStock.Name = "txtStock";
            this.txtStock.Size = new System.Drawing.Size(95, 20);
            this.txtStock.TabIndex = 6;
            this.txtStock.LookupValueChanging += new lib.ui.events.LookupValueChangingEventHandler(this.txtStock_LookupValueChanging);
            this.txtStock.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtStock_KeyDown);
            this.txtStock.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStock_KeyPress);
            this.txtStock.Validated += new System.EventHandler(this.txtStock_Validated);
            // 
            // txtExchange
            // 
            this.txtExchange.BackColor = System.Drawing.SystemColors.Window;
            this.txtExchange.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            gridEXLayout2.LayoutString = resources.GetString("gridEXLayout2.LayoutString");
            this.txtExchange.DesignTimeLayout = gridEXLayout2;
            this.txtExchange.DisplayMember = "";
            this.txtExchange.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtExchange.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
            this.txtExchange.Location = new System.Drawing.Point(3, 3);
            this.txtExchange.lookupKey = "EXCHANGE_DZHI";
            this.txtExchange.Name = "txtExchange";
            this.txtExchange.Size = new System.Drawing.Size(68, 20);
            this.txtExchange.TabIndex = 5;
            this.txtExchange.ValueMember = "";
            this.txtExchange.LookupValueChanged += new lib.ui.events.LookupValueChangedEventHandler(this.txtExchange_LookupValueChanged);
            this.txtExchange.ValueChanged += new System.EventHandler(this.txtExchange_ValueChanged);
            // 
            // ViewDZHIChart2
            // 
            this.autoCreateToolBar = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ViewDZHIChart2";
            this.Size = new System.Drawing.Size(681, 488);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The XML form written by getMiscSettings and read by setMiscSettings; its public fields
        /// are what gets saved.
        /// </summary>
        public class Setting
        {
            public String product_code;
            public String exchange_code;
        }

    }

    public class DownloadHandler : IDownloadHandler
    {

        /// <summary>
        /// Saves into the current working directory under the suggested file name and shows the
        /// save dialog first.
        /// </summary>
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            callback.Continue(Directory.GetCurrentDirectory() + "\\" + downloadItem.SuggestedFileName, showDialog: true);
        }

        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
        }

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
           
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
           
        }
    }
}
