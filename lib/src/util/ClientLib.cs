using System;
using System.Reflection;
using System.Windows.Forms;

namespace lib.util
{
    /// <summary>What the client's screens share: showing an error, moving the focus.</summary>
    public static class ClientLib
    {
        /// <summary>Logs the error and shows its message over a_owner.</summary>
        public static void errHandle(Control a_owner, Exception a_ex)
        {
            Exception l_ex = a_ex is TargetInvocationException && a_ex.InnerException != null ? a_ex.InnerException : a_ex;
            Library.debugOut(a_owner, "error {0}", l_ex);
            MessageBox.Show(a_owner, l_ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void setFocus(Control a_container, Control a_target)
        {
            ContainerControl l_container = a_container as ContainerControl;
            if (l_container != null)
            {
                l_container.ActiveControl = a_target;
            }
            else
            {
                a_target.Focus();
            }
        }
    }
}
