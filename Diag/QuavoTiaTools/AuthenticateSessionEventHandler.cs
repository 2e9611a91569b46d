/*
 * Static publish and subscribe point for authentication progress. Subscribers register through
 * Subscribe, and SendEvent starts each registered handler asynchronously, so the caller never
 * waits for them.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.QuavoTiaTools
{    
    //Interface
    public interface IAuthenticateSessionProgressChangedEventSubsriber
    {
        void OnAuthenticateSessionProgressChanged(object sender, AuthenticateSessionProgressEventArgs e);
    }

    //Event Publisher    
    public static class AuthenticateSessionEventPublisher
    {
        private static List<IAuthenticateSessionProgressChangedEventSubsriber> _lstSubscribers = new List<IAuthenticateSessionProgressChangedEventSubsriber>();
        public static event EventHandler<AuthenticateSessionProgressEventArgs> AuthenticateSessionProgressChanged;

        /// <summary>
        /// Subscribing the same object twice makes it receive every event twice; each UnSubscribe
        /// call removes one registration.
        /// </summary>
        public static void Subscribe(IAuthenticateSessionProgressChangedEventSubsriber sub)
        {
            _lstSubscribers.Add(sub);
            AuthenticateSessionProgressChanged += sub.OnAuthenticateSessionProgressChanged;
        }

        public static void UnSubscribe(IAuthenticateSessionProgressChangedEventSubsriber sub)
        {
            AuthenticateSessionProgressChanged -= sub.OnAuthenticateSessionProgressChanged;
            _lstSubscribers.Remove(sub);
        }

        public static void SendEvent(object sender, AuthenticateSessionProgressEventArgs e)
        {
            if (AuthenticateSessionProgressChanged != null)
            {
                //async call
                foreach (EventHandler<AuthenticateSessionProgressEventArgs> handler in AuthenticateSessionProgressChanged.GetInvocationList())
                {
                    // Each handler starts on a pool thread rather than the caller's thread, in no
                    // set order, and the loop does not wait for any of them.
                    handler.BeginInvoke(sender, e, null, null);
                }
            }
        }
    }
}
