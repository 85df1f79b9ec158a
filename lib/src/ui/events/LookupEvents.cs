using System;
using System.Data;

namespace lib.ui.events
{
    /// <summary>A row is being chosen in a lookup; raised before the box takes its value.</summary>
    public class LookupValueChangingEventArgs : EventArgs
    {
        public LookupValueChangingEventArgs(DataRow a_selectedRow)
        {
            selectedRow = a_selectedRow;
        }

        public DataRow selectedRow { get; }
    }

    public delegate void LookupValueChangingEventHandler(object sender, LookupValueChangingEventArgs e);

    /// <summary>The user has chosen a value from a lookup list.</summary>
    public class LookupValueChangedEventArgs : EventArgs
    {
    }

    public delegate void LookupValueChangedEventHandler(object sender, LookupValueChangedEventArgs e);
}
