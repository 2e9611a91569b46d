using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    public interface ISupportFtpUploadFinishedEventSubscriber
    {
        void OnSupportFtpUploadFinished(object sender, SupportFtpUploadEventArgs e);
    }

    /// <summary>
    /// The result of one SupportFtpUploader.UploadFileToSupport: its status and the uploaded file.
    /// </summary>
    public class SupportFtpUploadEventArgs : EventArgs
    {
        public UploadStatus Status { get; private set; }
        public string FileName { get; private set; }

        public SupportFtpUploadEventArgs(UploadStatus status, string fileName)
        {
            Status = status;
            FileName = fileName;
        }
    }

    /// <summary>
    /// Tells subscribers that an upload to the support server has finished.
    /// </summary>
    public static class SupportFtpUploadEventPublisher
    {
        static readonly List<ISupportFtpUploadFinishedEventSubscriber> _Subscribers = new List<ISupportFtpUploadFinishedEventSubscriber>();

        public static void Subscribe(ISupportFtpUploadFinishedEventSubscriber sub)
        {
            lock (_Subscribers) _Subscribers.Add(sub);
        }

        public static void Unsubscribe(ISupportFtpUploadFinishedEventSubscriber sub)
        {
            lock (_Subscribers) _Subscribers.Remove(sub);
        }

        public static void SendEvent(object sender, SupportFtpUploadEventArgs e)
        {
            ISupportFtpUploadFinishedEventSubscriber[] subs;
            lock (_Subscribers) subs = _Subscribers.ToArray();
            foreach (var sub in subs) sub.OnSupportFtpUploadFinished(sender, e);
        }
    }

    public interface IApplicationShutdownRequestedEventSubscriber
    {
        void OnApplicationShutdownRequested(object sender, EventArgs e);
    }

    /// <summary>
    /// Lets subscribers finish their work when the main window is asked to close; the window
    /// stays open while any are subscribed, and a subscriber shuts the application down itself.
    /// </summary>
    public static class ApplicationShutdownRequestedEventPublisher
    {
        static readonly List<IApplicationShutdownRequestedEventSubscriber> _Subscribers = new List<IApplicationShutdownRequestedEventSubscriber>();

        public static int SubscriberCount { get { lock (_Subscribers) return _Subscribers.Count; } }

        public static void Subsribe(IApplicationShutdownRequestedEventSubscriber sub)
        {
            lock (_Subscribers) _Subscribers.Add(sub);
        }

        public static void Unsubscribe(IApplicationShutdownRequestedEventSubscriber sub)
        {
            lock (_Subscribers) _Subscribers.Remove(sub);
        }

        public static void SendEvent(object sender)
        {
            IApplicationShutdownRequestedEventSubscriber[] subs;
            lock (_Subscribers) subs = _Subscribers.ToArray();
            foreach (var sub in subs) sub.OnApplicationShutdownRequested(sender, EventArgs.Empty);
        }
    }
}
