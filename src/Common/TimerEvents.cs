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
        private Queue<Action> queued = new Queue<Action>();

        public bool InvokeRequired
        {
            get { return true; }
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            lock (queued) queued.Enqueue(() => method.DynamicInvoke(args));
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
            Action[] events;
            lock (queued)
            {
                events = queued.ToArray();
                queued.Clear();
            }
            foreach (Action timerEvent in events)
                timerEvent();
        }
    }
}
