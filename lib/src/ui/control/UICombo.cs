using System;
using System.Data;
using Janus.Windows.GridEX.EditControls;
using lib.data;
using lib.info;
using lib.ui.events;
using lib.util;

namespace lib.ui.control
{
    /// <summary>A combo box listing the rows of a lookup: the named command "Lookup." + lookupKey.</summary>
    public class UICombo : MultiColumnCombo
    {
        public virtual string lookupKey { get; set; }

        /// <summary>The values the lookup's command is run with.</summary>
        public ParameterRow lookupParameter { get; set; }

        /// <summary>Raised when the user chooses a row from the list.</summary>
        public event LookupValueChangedEventHandler LookupValueChanged;

        /// <summary>Fills the list; the first column is the value and the text unless ValueMember and DisplayMember name others.</summary>
        public virtual void initializeUI()
        {
            DataTable l_table = ClientInfo.CurrentDBEngine.retrieveTable("Lookup." + lookupKey, lookupParameter);
            if (Library.isEmpty(ValueMember))
            {
                ValueMember = l_table.Columns[0].ColumnName;
            }
            if (Library.isEmpty(DisplayMember))
            {
                DisplayMember = ValueMember;
            }
            DataSource = l_table;
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            LookupValueChanged?.Invoke(this, new LookupValueChangedEventArgs());
        }
    }
}
