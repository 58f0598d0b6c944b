// Stands in for Loxodon Framework (Loxodon.Framework.Execution.Executors): plain stand-in, see README.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Loxodon.Framework.Execution
{
    /// <summary>
    /// Runs work on the main (frame loop) thread.
    /// </summary>
    public static class Executors
    {
        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private static int mainThreadId = -1;
        private static int hooked;

        /// <summary>Runs the action now when called on the main thread, else at the start of the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            if (Interlocked.Exchange(ref hooked, 1) == 0)
            {
                EngineHost.BeforeUpdate += Drain;
            }
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId)
            {
                action();
                return;
            }
            queue.Enqueue(action);
        }

        private static void Drain()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            Action a;
            while (queue.TryDequeue(out a))
            {
                a();
            }
        }
    }
}
