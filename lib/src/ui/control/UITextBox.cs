using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.control
{
    /// <summary>A text box that knows whether its text changed since the user entered it or it was last validated.</summary>
    public class UITextBox : TextBox
    {
        private string m_checkedText = "";

        /// <summary>Whether the text is selected when the box is entered (the subclasses act on it).</summary>
        [DefaultValue(true)]
        public bool selectOnEntry { get; set; } = true;

        public bool isValueModified()
        {
            return Text != m_checkedText;
        }

        protected override void OnEnter(EventArgs e)
        {
            m_checkedText = Text;
            base.OnEnter(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            m_checkedText = Text;
        }
    }
}
