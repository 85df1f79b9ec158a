using System.Windows.Forms;
using lib.util;

namespace lib.common
{
    /// <summary>Messages for the user: logged, and shown in a message box when a window's message loop is running.</summary>
    public static class PopupMessage
    {
        public static void msgBox(string a_message)
        {
            Logger.logInfo(a_message);
            if (Application.MessageLoop)
            {
                MessageBox.Show(a_message);
            }
        }
    }
}
