using System;
using System.Collections.Concurrent;
using System.Threading;

namespace tests
{
    /// <summary>
    /// The client tests' one UI thread. Under Mono, Application.Exit with no main form posts its quit
    /// to the thread that first used WinForms, so the loop of any later UI thread in the process would
    /// never end; each client test runs its message loop here, one after another.
    /// </summary>
    public static class ClientThread
    {
        private static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();

        static ClientThread()
        {
            Thread l_thread = new Thread(() => { foreach (Action l_work in s_work.GetConsumingEnumerable()) l_work(); }) { IsBackground = true };
            l_thread.SetApartmentState(ApartmentState.STA);
            l_thread.Start();
        }

        /// <summary>Runs a_work there after the work before it; the handle is set when it returns.</summary>
        public static WaitHandle run(Action a_work)
        {
            ManualResetEvent l_done = new ManualResetEvent(false);
            s_work.Add(() => { try { a_work(); } finally { l_done.Set(); } });
            return l_done;
        }
    }
}
