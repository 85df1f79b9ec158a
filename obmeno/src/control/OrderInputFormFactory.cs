using System.Drawing;
using System.Windows.Forms;

namespace obmeno.control
{
    /// <summary>Makes the order-input forms that a price-feed view opens; each view holds one.</summary>
    public class OrderInputFormFactory
    {
        private Form m_orderInput;

        /// <summary>
        /// Opens the order input over a_owner's window with what the page quoted (a_command), or
        /// brings the one already open forward with it. It only shows the quote: nothing is sent.
        /// </summary>
        public Form showOrderInput(Control a_owner, string a_command)
        {
            if (m_orderInput == null || m_orderInput.IsDisposed)
            {
                m_orderInput = new Form { Text = "Order input", ClientSize = new Size(320, 60), ShowInTaskbar = false };
                m_orderInput.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true });
                m_orderInput.Show(a_owner.FindForm());
            }
            m_orderInput.Controls[0].Text = a_command;
            m_orderInput.Activate();
            return m_orderInput;
        }
    }
}
