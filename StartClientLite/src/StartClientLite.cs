/*
 * Launches the lite client: starts the GC detector, runs the startup UI, then the Windows Forms
 * message loop.
 */
using System;
using System.Windows.Forms;

namespace obmeno
{
    internal class StartClientLite
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lib.util.GCDetector.start();
                new ui.GTSLiteClientStartup().startup();
                // With no main form, this loop runs until Application.Exit is called.
                Application.Run();
            }
            catch (Exception err)
            {
                Console.WriteLine(err);
                MessageBox.Show(err.Message);
            }
        }
    }
}
