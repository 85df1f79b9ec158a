/*
 * Hosts one function view in its own window, sized to the view, and turns the user closing that
 * window into the view's onBeforeExit and onAfterExit calls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lib.ui.form;

namespace lib.ui.appform
{
    /// <summary>The window of one opened function: holds its view and raises the view's exit events when the user closes it.</summary>
    public class UIFunctionForm : Form
    {
        public UIFunctionForm(UIFunctionFormView a_view, string a_title)
        {
            view = a_view;
            Text = a_title;
            ClientSize = a_view.Size;
            a_view.Dock = DockStyle.Fill;
            Controls.Add(a_view);
        }

        public UIFunctionFormView view { get; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When the view closed itself, closedByView is set and both exit calls are skipped;
            // otherwise the view's Cancel decides whether the window stays open.
            if (!view.closedByView)
            {
                CancelEventArgs l_e = new CancelEventArgs();
                view.onBeforeExit(view, l_e);
                e.Cancel = l_e.Cancel;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!view.closedByView)
            {
                view.onAfterExit(view, EventArgs.Empty);
            }
            base.OnFormClosed(e);
        }
    }
}
