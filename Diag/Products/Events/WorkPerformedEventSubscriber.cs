using System;

namespace Alvovio.Diag.Products.Events
{
    /// <summary>
    /// Receives the work performed events that WorkPerformedEventPublisher sends.
    /// </summary>
    public interface WorkPerformedEventSubscriber
    {
        void OnWorkPerformedEvent(Object Sender, WorkPerformedEventArgs e);
    }
}
