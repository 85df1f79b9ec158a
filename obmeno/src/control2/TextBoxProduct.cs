/*
 * A product code text box that upper-cases input, resolves the typed code to a product DataRow
 * when validated, and shows the product's name in an attached label. Codes resolve either inside
 * exchangeCode or, with isUniqueByCode, by code alone across markets. A code containing '#' is a
 * shortcut that stays inside product_id as exchange:code. F1 opens a lookup dialog that raises
 * LookupValueChanging before it writes the chosen code. _last_valid_id is the shared state:
 * setInfo sets or clears it, and isValidProduct, findProductInfo and productInfo read it.
 */
using lib.ui.control;
using System;
using System.Data;
using System.Windows.Forms;


using System.ComponentModel;
using obmeno.info;
using lib.ui.form;
using Janus.Windows.GridEX;
using System.Xml.Serialization;
using lib.util;

using System.Drawing;

using lib.data;

using lib.exception;

using obmeno.common;

using Janus.Windows.GridEX.EditControls;

using lib.ui.events;


using lib.info;
using obmeno.control;

namespace obmeno.control2
{
    [ToolboxBitmap(typeof(TextBox))]
    public class TextBoxProduct : UITextBox
    {
        /// <summary>
        /// product_id of the row last accepted by setInfo, in exchange:code form, or null when no
        /// valid product is held.
        /// </summary>
        private String _last_valid_id;
        private String _exchangeCode;

        /// <summary>
        /// When true, getProduct ignores exchangeCode and takes the first product with the code in
        /// any market, and the label shows a name taken from the product group.
        /// </summary>
        public bool isUniqueByCode = false;

        /// <summary>
        /// Set once text has been selected on entry, so later mouse-ups during the same focus do
        /// not reselect everything; cleared when focus is lost.
        /// </summary>
        private bool alreadyFocused = false;

        private Label _lblName;


        /// <summary>
        /// Raised by showLookup with the chosen row before Text is changed, so handlers can switch
        /// the market first.
        /// </summary>
        public event LookupValueChangingEventHandler LookupValueChanging;


        /// <summary>
        /// Handed to ViewLookupProduct only when not null or empty.
        /// </summary>
        public string lookupExchangeKey { get; set; }
        public string lookupProductKey { get; set; }


        /// <summary>
        /// With activeOnly, setInfo rejects rows whose status is not "A".
        /// </summary>
        private bool _activeOnly = true;
        /// <summary>
        /// With fieldValidation, OnValidating uses getProduct and any lookup error rejects the
        /// input; without it, findProduct swallows the error and the box is simply cleared.
        /// </summary>
        private bool _fieldValidation = true;


        public TextBoxProduct() : base()
        {
            this.InitializeComponent();
            // Sets the upper casing that matches the DefaultValue on the CharacterCasing property.
            this.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        }

        private void init()
        {


        }

        private void InitializeComponent()
        {
            this.Name = "TextBoxProduct";
            this.Size = new System.Drawing.Size(280, 24);
        }

        //
        //   Raises the GotFocus event.
        // 
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Selects all only on keyboard entry; when focus comes from a click, the click would
            // reset the selection, so OnMouseUp selects instead.
            if (selectOnEntry && (MouseButtons == MouseButtons.None))
            {
                SelectAll();
                this.alreadyFocused = true;
            }

        }

        //
        //    Raises the MouseUp event.
        // 
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            {
                // Acts only on the first mouse-up after entry, and only when the user has not
                // drag-selected text.
                if (selectOnEntry && !this.alreadyFocused && this.SelectionLength == 0)
                {
                    this.alreadyFocused = true;
                    this.SelectAll();
                }
            }
        }


        //
        // Raises the LostFocus event.
        //
        protected override void OnLostFocus(EventArgs e)
        {

            base.OnLostFocus(e);
            {
                if (selectOnEntry)
                {
                    this.alreadyFocused = false;
                }
            }
        }

        //
        // debug
        //
        private void debugOut(object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this, a_msg, a_param);
        }

        // ----- properties --------
        [
        DefaultValue(true)
        ]
        public bool fieldValidation
        {
            get { return _fieldValidation; }

            set
            {
                _fieldValidation = value;
            }
        }

        [
        DefaultValue(true)
        ]
        public bool activeOnly
        {
            get { return _activeOnly; }

            set
            {
                _activeOnly = value;
            }
        }

        // 可指定交易市場
        [
      DefaultValue(null)
      ]
        public String exchangeCode
        {
            get { return _exchangeCode; }

            set
            {
                _exchangeCode = value;

            }
        }


        // 是否有效的單號
        public bool isValidProduct()
        {
            // Reflects the last setInfo call, not the current Text, which may have been edited
            // since.
            return (_last_valid_id != null);
        }


        // 指定業務單號
        public void setProductCode(String a_code)
        {
            // setInfo runs first, so a missing or inactive product throws before Text changes.
            this.setInfo(getProduct(a_code));
            this.Text = a_code;
        }




        // 業務單號基本資料
        public DataRow findProductInfo()
        {
            if (_last_valid_id == null)
            {
                return null;
            }
            
            DataRow row;
          
                 // A code with '#' is kept as a shortcut in the id, so it is expanded to look up
                 // the row and the id is then written back into product_id.
                 if (_last_valid_id.IndexOf('#') > -1)
                  {
                    // For an id such as "X:#A", exch is "X" and code is "#A"; only the segment
                    // after the first colon is used as code.
                    String exch = _last_valid_id.Split(':')[0];

                    String code = _last_valid_id.Split(':')[1];

                    row = OBMENOClientInfo.getProductById(exch + ":" + OBMENOClientInfo.getProductCodeFromShortcut(exch, code));

                    row["product_id"] = _last_valid_id;
                }
                 else
                {
                     row = OBMENOClientInfo.getProductById(_last_valid_id);
                 }

            return row;
        }



        // 業務單號基本資料
        public DataRow productInfo
        {
            get
            {
                if (_last_valid_id == null)
                {
                    // Unlike findProductInfo, which returns null, this throws when no valid
                    // product is held.
                    throw new AppException("Error.NotFound", "=Product");
                }

                return findProductInfo();
            }
        }


        // 清除業務單號
        public void clearText()
        {
            // Clears the text, the label and _last_valid_id without running validation.
            this.Text = null;
            this.setInfo(null);
        }

        // 元件所附加的名稱標示
        [
            DefaultValue(null)
        ]
        public System.Windows.Forms.Label labelName
        {

            get { return _lblName; }

            set
            {
                _lblName = value;
            }
        }


        //
        // 設定業務單號與附加的名稱
        //
        private void setInfo(System.Data.DataRow a_row)
        {
            if (a_row != null)
            {

                // A rejected status "S", for example, is reported with the message key
                // "Lookup.PRO_STATUS.S".
                String status = a_row["status"].ToString();

                // The throw comes before the label and _last_valid_id change, so the earlier
                // product stays until the caller clears it.
                if (activeOnly && status != "A")
                {
                    throw new AppException("Error.NotActiveProduct",
                        ClientInfo.msg("Lookup.PRO_STATUS." + status));
                }


                if (labelName != null)
                {
                    if (isUniqueByCode)
                    {
                        labelName.Text = OBMENOClientInfo.getProductNameFromProductGroup(a_row);
                    }
                    else
                    {
                        labelName.Text = a_row["name"].ToString();
                    }
                }

                // 成功找到product 註記目前有效值

                _last_valid_id = a_row["product_id"].ToString();

               
                    
            }
            else
            {
                // A null row clears the label and the valid id together.
                if (labelName != null)
                {
                    labelName.Text = null;
                }

                _last_valid_id = null;
            }
        }


        //
        // 業務代號一律以大寫錄入
        //
        [
        DefaultValue(System.Windows.Forms.CharacterCasing.Upper)
        ]
        public new System.Windows.Forms.CharacterCasing CharacterCasing
        {
            get
            {
                return base.CharacterCasing;
            }

            set
            {
                base.CharacterCasing = value;
            }
        }

        // 尋找一個業務代號, 不會出現任何錯誤訊息
        public System.Data.DataRow findProduct(String a_code)
        {
            // Any exception from getProduct yields null, so a code that is not found and a lookup
            // that fails look the same.
            System.Data.DataRow product_info = null;

            try
            {
                product_info = getProduct(a_code);

            }
            catch (System.Exception)
            {

            }
            return product_info;
        }

        // 尋找一個業務代號, 都沒有傳回表示失敗
        private System.Data.DataRow getProduct(String a_code)
        {
            if (isUniqueByCode)
            {
                

                System.Data.DataRow product_info;

                // The shortcut is expanded with "%" as the market, and the first product with that
                // code is taken.
                product_info = OBMENOClientInfo.getFirstProductByCode(OBMENOClientInfo.getProductCodeFromShortcut("%",a_code));

                
                    // Takes the exchange from the "exchange:code" product_id of the found row.
                    String exch = product_info["product_id"].ToString().Split(':')[0];
                    // A '#' shortcut replaces product_id with the exchange plus the code as typed,
                    // so the id keeps the shortcut.
                    if (a_code.IndexOf('#') > -1)
                    {
                        product_info["product_id"] = exch + ":" + a_code;
                    }

                        return product_info;
                }
                else
                {
                    // Exchange branch: the shortcut is expanded for exchangeCode, formatted for
                    // that market, and then fetched by exchange and code.
                    debugOut("exchange_code={0};product_code={1}", exchangeCode, a_code);

               
                    System.Data.DataRow product_info = OBMENOClientInfo.getProductByCode(exchangeCode, OBMENOInfo.formatProductCode(exchangeCode, OBMENOClientInfo.getProductCodeFromShortcut(exchangeCode, a_code)));

                    // As in the other branch, product_id keeps the shortcut as typed, so
                    // findProductInfo expands it again later.
                    if (a_code.IndexOf('#') > -1)
                    {
                        product_info["product_id"] = exchangeCode + ":" + a_code;
                    }


                    return product_info;
                }
           
        }

        // 做錄入查尋
        public System.Data.DataRow showLookup()
        {

            System.Data.DataRow l_row = null;

            // The dialog is built with the same isUniqueByCode mode and opens filtered on the
            // current exchangeCode.
            ViewLookupProduct l_lookup = new ViewLookupProduct(isUniqueByCode);

            if (!String.IsNullOrEmpty(lookupExchangeKey))
            {
                l_lookup.setLookupExchangeKey(lookupExchangeKey);
            }

            if (!String.IsNullOrEmpty(lookupProductKey))
            {
                l_lookup.setLookupProductKey(lookupProductKey);
            }

            l_row = l_lookup.showLookup(this, this.exchangeCode);

            if (l_row != null)
            {
                if (l_row != null)
                    this.OnLookupValueChanging(new LookupValueChangingEventArgs(l_row));

                // Only Text is set here; _last_valid_id is updated by the next validation.
                this.Text = l_row["product_code"].ToString();

                this.SelectAll();
            }

            return l_row;
        }

        protected virtual void OnLookupValueChanging(LookupValueChangingEventArgs e)
        {
            try
            {
                // Handler exceptions are reported and not rethrown, so showLookup still writes the
                // chosen code.
                Cursor.Current = Cursors.WaitCursor;

                if (this.LookupValueChanging != null)
                {
                    this.LookupValueChanging(this, e);
                }
            }
            catch (System.Exception ex)
            {
                lib.util.ClientLib.errHandle(this, ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        //
        //    F1 的錄入功能在此實作
        //
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Only F1 is handled; e.Handled is set before the lookup opens, and base.OnKeyDown
                // still runs afterwards, so KeyDown subscribers see it already handled.
                if (!e.Handled)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    switch (e.KeyCode)
                    {
                        case System.Windows.Forms.Keys.F1:
                            e.Handled = true;
                            this.showLookup();

                            break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                lib.util.ClientLib.errHandle(this, ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            base.OnKeyDown(e);

        }



        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {

            try
            {

                if (!Library.isEmpty(this.Text))
                {
                    // The text is rewritten in the market's format before the lookup, and the
                    // lookup uses that formatted value.
                    String l_text = OBMENOInfo.formatProductCode(exchangeCode, this.Text);

                    this.Text = l_text;

                    // A row is looked up again only when the value changed or no valid product is
                    // held; otherwise the earlier product is kept.
                    if (this.isValueModified() || (_last_valid_id == null))
                    {
                        DataRow l_row;
                        // 具有驗證功能
                        if (fieldValidation)
                        {
                            l_row = getProduct(l_text);
                        }
                        else // 即使無效,也會傳回 
                        {
                            l_row = findProduct(l_text);
                        }

                        setInfo(l_row);

                    }
                }
                else
                {
                    // Empty text clears the product and the label.
                    setInfo(null);
                }


            }
            catch (System.Exception ex)
            {
                // On any error the message is shown, the product is cleared and the validation is
                // cancelled, so focus stays in the box.
                ClientLib.errHandle(this, ex);
                setInfo(null);
                e.Cancel = true;

            }


            // Runs in every case, so Validating subscribers are called even after a cancel.
            base.OnValidating(e);
        }
    }
}
