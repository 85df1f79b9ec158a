using System.Drawing;
using lib.ui.form;
using lib.util;
using obmeno.control;
using obmeno.info;

namespace obmeno.ui
{
    /// <summary>The base of the quote vendors' price-feed views.</summary>
    public class ViewPriceFeed : UIFunctionFormView
    {
        public void init(int a_width, int a_height)
        {
            Size = new Size(a_width, a_height);
        }

        /// <summary>The product's web server (setting ServerSetting.UrlBaseWeb); the views add /obmeno.web/... to it.</summary>
        public string getBaseWebUrl()
        {
            return OBMENOClientInfo.CurrentCommonClientSetting.ServerSetting.UrlBaseWeb;
        }

        private readonly OrderInputFormFactory m_orderInputViewFactory = new OrderInputFormFactory();

        /// <summary>A command that the vendor's page sent through the bound object, on the UI thread: the quote goes into an order input for the user.</summary>
        public void processCommand(string a_command)
        {
            Library.debugOut(this, "command from the page: {0}", a_command);
            // "DONE" is the views' mark for no command waiting; a second call they queued before the first ran passes it on.
            if (a_command != "DONE")
            {
                m_orderInputViewFactory.showOrderInput(this, a_command);
            }
        }

        /// <summary>Shows the product on the vendor's page; a page that takes no product leaves it as it is.</summary>
        public virtual void SetProductToPriceFeed(string a_exchange, string a_product_code)
        {
            Library.debugOut(this, "this page takes no product: {0} {1}", a_exchange, a_product_code);
        }
    }
}
