/*
 * A combo box for entering a trading market. It fixes its lookup key and adds the station's order
 * input channel to the lookup parameters before the base lookup initializes. Then, unless
 * setDefaultExchange is false, it fills in the user's default exchange code.
 */
using lib.ui.control;
using obmeno.info;
using System.ComponentModel;
using System.Windows.Forms;

namespace obmeno.control2
{
    //
    // 交易市場的錄入元件
    //
    public class TextBoxExchange : UICombo
    {
        private bool _setDefaultExchange = true;

        public TextBoxExchange()
        {
            lookupKey = "EXCHANGE";
        }

        [DefaultValue("EXCHANGE")]
        public override string lookupKey
        {
            get
            {
                return base.lookupKey;
            }

            set
            {
                base.lookupKey = value;
            }
        }

        public override void initializeUI()
        {
            // Creates a parameter row when none is set, so the channel parameter can always be
            // added before base.initializeUI reads it.
            if (lookupParameter == null)
            {
                lookupParameter = new lib.data.ParameterRow();
            }

            lookupParameter.addParameter("input_channel", OBMENOClientInfo.getStationOrderInputChannel());

            base.initializeUI();

            if (setDefaultExchange)
            {
                string exchCode = OBMENOClientInfo.getUserDefaultExchangeCode();
                // An empty default code leaves the box as the base initialization left it.
                if (!lib.util.Library.isEmpty(exchCode))
                {
                    this.Text = exchCode;
                    this.Value = exchCode;
                }
            }
        }

        [DefaultValue(true)]
        public bool setDefaultExchange
        {
            get { return this._setDefaultExchange; }
            set { this._setDefaultExchange = value; }
        }
    }
}
