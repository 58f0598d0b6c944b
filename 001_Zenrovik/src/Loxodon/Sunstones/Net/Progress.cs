/*
 * Delivers progress values to an optional callback and to ProgressChanged subscribers, by default
 * scheduling delivery through Executors.RunOnMainThread. Report is reachable only through
 * IProgress<T> and forwards to the overridable OnReport. Exceptions thrown during OnReport's own
 * call are logged rather than propagated.
 */
using Loxodon.Framework.Execution;
using Loxodon.Log;
using System;

namespace Loxodon.Sunstones.Net
{
    /// <summary>
    /// A type that is simpler to use and understand than System.IProgress.
    /// </summary>
    /// <typeparam name="T">Specifies the type of the progress report value.</typeparam>
    public class Progress<T> : IProgress<T>
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Progress<T>)); 

        public event EventHandler<T> ProgressChanged;

        private readonly bool runOnMainThread;
        private readonly Action<T> handler;  

        /// <summary>
        /// Has no callback, so reports reach only ProgressChanged subscribers.
        /// </summary>
        public Progress() : this(null, true)
        {
        }

        public Progress(Action<T> handler) : this(handler, true)
        {
            // This null check runs only after the chained constructor has already stored the
            // handler.
            if (handler == null)
                throw new ArgumentNullException("handler");
        }

        public Progress(Action<T> handler, bool runOnMainThread)
        {
            this.handler = handler;
            this.runOnMainThread = runOnMainThread;
        }

        protected virtual void OnReport(T value)
        {
            try
            {
                Action<T> handler = this.handler;
                EventHandler<T> changed = this.ProgressChanged;
                // With neither a callback nor subscribers, nothing is scheduled, so an unheard
                // report never costs a main-thread hop.
                if (handler != null || changed != null)
                {
                    // When runOnMainThread is false, delivery happens on the reporting thread
                    // inside this try, so a throwing handler is caught and logged here.
                    if (!runOnMainThread)
                        RaiseProgressChanged(value);
                    else
                        Executors.RunOnMainThread(() => { this.RaiseProgressChanged(value); });
                }
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e);
            }
        }

        void IProgress<T>.Report(T value)
        {
            this.OnReport(value);
        }

        private void RaiseProgressChanged(T value)
        {
            Action<T> handler = this.handler;
            EventHandler<T> changed = this.ProgressChanged;
            // The callback always runs before event subscribers, and both receive the same value.
            if (handler != null)
                handler(value);

            if (changed != null)
                changed(this, value);
        }
    }
}
