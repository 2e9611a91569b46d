using System;
using System.Collections.Generic;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Products.Events
{
    /// <summary>
    /// Publish the parameters required for a repair process to the subscribers
    /// </summary>
    public static class WorkPerformedEventPublisher
    {
        // The an event handler needs to conform to this delegate method signature
        public delegate void WorkPerformedEventHandler(Object Sender, WorkPerformedEventArgs  e);

        /// <summary>
        /// Subscribers are held strongly here as well as by the event, so they stay alive until
        /// UnSubscribe is called.
        /// </summary>
        private static List<WorkPerformedEventSubscriber> _lstSubscribers = new List<WorkPerformedEventSubscriber>();

        static public event WorkPerformedEventHandler workPerformedEventHandler;

        /// <summary>
        /// Handle subscription to the event in the correct manner 
        /// </summary>
        /// <param name="sub"></param>
        static public void Subscribe(WorkPerformedEventSubscriber sub)
        {
            _lstSubscribers.Add(sub);
            // Subscribing the same object twice adds it twice, and each event is then delivered
            // twice.
            workPerformedEventHandler += new WorkPerformedEventHandler(sub.OnWorkPerformedEvent);
        }

        /// <summary>
        /// Handle unsubscription to the event in the correct manner 
        /// </summary>
        /// <param name="sub"></param>
        static public void UnSubscribe(WorkPerformedEventSubscriber sub)
        {
            // Also need to unsubscribe the event
            workPerformedEventHandler -= new WorkPerformedEventHandler(sub.OnWorkPerformedEvent);
            _lstSubscribers.Remove(sub);
        }

        /// <summary>
        /// The external interface that will be called when any publisher wants to send out the event to suibscribers 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static public void SendEvent(object sender, WorkPerformedEventArgs e)
        {
            if (workPerformedEventHandler != null)
            {
                // Each handler runs asynchronously on the thread pool, and EndInvoke is never
                // called, so handler exceptions are lost and completion order is unknown. The same
                // args object is shared across those threads.
                foreach (WorkPerformedEventHandler handler in workPerformedEventHandler.GetInvocationList())
                {
                    handler.BeginInvoke(sender, e, null, null);
                }
            }
            // Set whether or not any subscriber exists, and before the handlers have finished.
            Globals.SymHelpProperties.Current.IsAgentDataAvailable = true;

        }
    }
}
