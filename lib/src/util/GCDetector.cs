using System;

namespace lib.util
{
    /// <summary>
    /// Logs each full garbage collection (generation 2), the kind that pauses the screens longest:
    /// an unreachable object whose finalizer runs after each collection, logs when a full one has
    /// happened since the last, and leaves a new such object for the next.
    /// </summary>
    public class GCDetector
    {
        private static int s_fullCollections;

        public static void start()
        {
            s_fullCollections = GC.CollectionCount(2);
            new GCDetector();
        }

        ~GCDetector()
        {
            if (!Environment.HasShutdownStarted && !AppDomain.CurrentDomain.IsFinalizingForUnload())
            {
                if (GC.CollectionCount(2) != s_fullCollections)
                {
                    s_fullCollections = GC.CollectionCount(2);
                    Library.debugOut(typeof(GCDetector), "full garbage collection {0}; memory in use {1:N0} bytes", s_fullCollections, GC.GetTotalMemory(false));
                }
                new GCDetector();
            }
        }
    }
}
