/*
 * Builds the main window from sys_function, one button per row in seq order, and opens each
 * function's view class by reflection inside a UIFunctionForm. Open windows are tracked by
 * function code, so a second click brings the existing one forward, and each view's misc settings
 * are kept when its window closes and handed back when it opens again. Closing the main window
 * closes every open function window and exits the application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using lib.exception;
using lib.info;
using lib.ui.form;
using lib.util;

namespace lib.ui.appform
{
    /// <summary>
    /// The client's main window: one button a function of the table sys_function. A function opens
    /// its view (class_name) in a window of its own; closing the main window closes them all and
    /// ends the program.
    /// </summary>
    public class UIMainForm : Form
    {
        private readonly DataTable m_functions;
        /// <summary>
        /// Holds one window per function code; entries are removed by the FormClosed handler set up
        /// in startFunction.
        /// </summary>
        private readonly Dictionary<string, UIFunctionForm> m_opened = new Dictionary<string, UIFunctionForm>();
        /// <summary>
        /// Lives as long as the main window, so a function's settings survive closing and reopening
        /// it.
        /// </summary>
        private readonly Dictionary<string, string> m_miscSettings = new Dictionary<string, string>();

        public UIMainForm()
        {
            activeMainForm = this;
            m_functions = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT function_code, function_name, class_name FROM sys_function ORDER BY seq");

            FlowLayoutPanel l_panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
            foreach (DataRow l_function in m_functions.Rows)
            {
                Button l_button = new Button { Text = l_function["function_name"].ToString(), Tag = l_function["function_code"].ToString(), Width = 280 };
                l_button.Click += function_Click;
                l_panel.Controls.Add(l_button);
            }
            Controls.Add(l_panel);
            // The height is 29 pixels per button plus 10, capped at 640: 5 functions give 155,
            // while 30 would give 880 and are shown at 640 with scrolling.
            ClientSize = new Size(300, Math.Min(640, 29 * m_functions.Rows.Count + 10));
        }

        public static UIMainForm activeMainForm { get; private set; }

        /// <summary>Opens the function's view, or brings its window to the front when it is open already.</summary>
        public UIFunctionForm startFunction(string a_functionCode)
        {
            UIFunctionForm l_form;
            if (m_opened.TryGetValue(a_functionCode, out l_form))
            {
                l_form.Activate();
                return l_form;
            }

            DataRow l_function = m_functions.Rows.Cast<DataRow>().FirstOrDefault(r => r["function_code"].ToString() == a_functionCode);
            if (l_function == null)
            {
                throw new AppException("Error.NotFound", "=" + a_functionCode);
            }
            // Type.GetType with throwOnError true throws when class_name cannot be resolved; when
            // started from a button, that error reaches errHandle through function_Click.
            UIFunctionFormView l_view = (UIFunctionFormView)Activator.CreateInstance(Type.GetType(l_function["class_name"].ToString(), true));
            l_view.initializeUI();
            string l_setting;
            if (m_miscSettings.TryGetValue(a_functionCode, out l_setting))
            {
                l_view.setMiscSettings(l_setting);
            }

            l_form = new UIFunctionForm(l_view, l_function["function_name"].ToString());
            l_form.FormClosed += (sender, e) =>
            {
                // Settings are read as the window closes, and removing the entry lets the next
                // startFunction create a fresh view.
                m_miscSettings[a_functionCode] = l_view.getMiscSettings();
                m_opened.Remove(a_functionCode);
            };
            m_opened[a_functionCode] = l_form;
            l_form.Show();
            return l_form;
        }

        private void function_Click(object sender, EventArgs e)
        {
            try
            {
                startFunction((string)((Button)sender).Tag);
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A copy is iterated because each Close runs the FormClosed handler, which removes its
            // entry from m_opened during the loop.
            foreach (UIFunctionForm l_form in m_opened.Values.ToList())
            {
                l_form.Close();
            }
            base.OnFormClosed(e);
            Application.Exit();
        }
    }
}
