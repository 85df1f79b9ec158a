// Stand-in for Janus.Windows.GridEX (not served): the multi-column combo's members that the client
// sets, on WinForms' own ComboBox; the layout and looks are kept as given.
using System;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public enum ButtonAppearance { Regular }

    public enum ImageVerticalAlignment { Center }

    public class GridEXLayout
    {
        public string LayoutString { get; set; }
    }
}

namespace Janus.Windows.GridEX.EditControls
{
    public class MultiColumnComboStyle
    {
        public ButtonAppearance ButtonAppearance { get; set; }
    }

    public class MultiColumnCombo : ComboBox
    {
        public MultiColumnComboStyle ControlStyle { get; } = new MultiColumnComboStyle();

        public GridEXLayout DesignTimeLayout { get; set; }

        public ImageVerticalAlignment ImageVerticalAlignment { get; set; }

        public event EventHandler ValueChanged;

        /// <summary>The chosen row's value member when a list is bound, else the text.</summary>
        public object Value
        {
            get { return DataSource != null ? SelectedValue : Text; }
            set
            {
                if (DataSource != null)
                {
                    SelectedValue = value;
                }
                else
                {
                    Text = Convert.ToString(value);
                }
            }
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
