/*
 * Opens a non-modal progress window over its owner when it is constructed. The job calls
 * IncreaseProgress once per step and reads stop to end early.
 */
using System;
using System.Windows.Forms;
using lib.data;

namespace lib.util
{
    /// <summary>A small window that shows a long job's progress; its Stop button sets stop.</summary>
    public class GenericProgressForm : Form
    {
        private readonly ProgressBar l_bar = new ProgressBar { Dock = DockStyle.Top };
        public bool stop;

        public GenericProgressForm(IWin32Window a_owner, ParameterRow a_appConfig, int a_maximum, string a_title, string a_text)
        {
            Text = a_title;
            Height = 120;
            // At least 1, so a count of zero still makes a valid bar.
            l_bar.Maximum = Math.Max(1, a_maximum);
            Button l_stop = new Button { Text = "Stop", Dock = DockStyle.Bottom };
            l_stop.Click += (sender, e) => stop = true;
            Controls.Add(new Label { Text = a_text, Dock = DockStyle.Fill });
            Controls.Add(l_stop);
            Controls.Add(l_bar);
            Show(a_owner);
        }

        public void IncreaseProgress()
        {
            // Extra calls leave the bar full instead of going past Maximum.
            if (l_bar.Value < l_bar.Maximum) l_bar.Value++;
        }
    }
}
