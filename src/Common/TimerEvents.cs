using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Common
{
    /// <summary>
    /// The SynchronizingObject of the game's timers: their Elapsed events wait here, and the main
    /// cycle runs them between frames, so no handler changes the scene while it is drawn.
    /// </summary>
    internal class TimerEvents : ISynchronizeInvoke
    {
        private Queue<KeyValuePair<Delegate, object[]>> queued = new Queue<KeyValuePair<Delegate, object[]>>();

        public bool InvokeRequired
        {
            get { return true; }
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            lock (queued) queued.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
            return null;
        }

        public object EndInvoke(IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        public object Invoke(Delegate method, object[] args)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runs the events that are waiting, on the calling thread.
        /// </summary>
        public void RunQueued()
        {
            KeyValuePair<Delegate, object[]>[] events;
            lock (queued)
            {
                events = queued.ToArray();
                queued.Clear();
            }
            foreach (KeyValuePair<Delegate, object[]> e in events)
                e.Key.DynamicInvoke(e.Value);
        }
    }
}
