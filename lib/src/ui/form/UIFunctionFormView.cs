using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.form
{
    /// <summary>
    /// A function's screen, shown by the main form in a window of its own (UIFunctionForm).
    /// Closing raises BeforeExit, which may cancel, then AfterExit.
    /// </summary>
    public class UIFunctionFormView : UserControl
    {
        protected UIToolButton tbExit = new UIToolButton("Exit");

        private string m_miscSettings;

        public event CancelEventHandler BeforeExit;

        public event EventHandler AfterExit;

        public UIFunctionFormView()
        {
            tbExit.Click += tbExit_Click;
        }

        /// <summary>Whether initializeUI adds the tool bar with the Exit button.</summary>
        [DefaultValue(true)]
        public bool autoCreateToolBar { get; set; } = true;

        /// <summary>True once the view closed its window itself (closeForm).</summary>
        internal bool closedByView { get; private set; }

        /// <summary>Called once the view is built, before it is shown.</summary>
        public virtual void initializeUI()
        {
            if (autoCreateToolBar)
            {
                ToolStrip l_toolBar = new ToolStrip();
                l_toolBar.Items.Add(tbExit);
                Controls.Add(l_toolBar);
            }
        }

        /// <summary>The view's own settings as text, kept by the main form while the program runs; this base keeps what it was given.</summary>
        public virtual string getMiscSettings()
        {
            return m_miscSettings;
        }

        public virtual void setMiscSettings(string a_setting)
        {
            m_miscSettings = a_setting;
        }

        protected internal void onBeforeExit(object sender, CancelEventArgs e)
        {
            BeforeExit?.Invoke(sender, e);
        }

        protected internal void onAfterExit(object sender, EventArgs e)
        {
            AfterExit?.Invoke(sender, e);
        }

        /// <summary>Closes the view's window without raising BeforeExit or AfterExit (the caller raises them).</summary>
        public void closeForm()
        {
            closedByView = true;
            Form l_form = FindForm();
            if (l_form != null)
            {
                l_form.Close();
            }
        }

        private void tbExit_Click(object sender, EventArgs e)
        {
            CancelEventArgs l_e = new CancelEventArgs();
            onBeforeExit(this, l_e);
            if (!l_e.Cancel)
            {
                closeForm();
                onAfterExit(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A tool bar button with the lower-case visible of the framework's controls.</summary>
    public class UIToolButton : ToolStripButton
    {
        public UIToolButton(string a_text) : base(a_text)
        {
        }

        public bool visible
        {
            get { return Available; }
            set { Available = value; }
        }
    }
}
