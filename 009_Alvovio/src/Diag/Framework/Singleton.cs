using System;

namespace Alvovio.Diag.Framework 
{
    /// <summary>
    /// Base class for singleton-pattern classes; implements 
    /// lazy evaluation and simple thread safety.  Always use
    /// Current to get the singleton instance, and never
    /// new() your Singletons!
    /// </summary>
    /// <typeparam name="T">Type of the singleton class</typeparam>
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        public static T Current
        {
            get
            {
                // The null check happens outside the lock, so two threads can both try to
                // construct. The loser's constructor throws, that throw is caught, and the loser
                // still gets the winner's instance.
                if (_Instance == null)
                {
                    try
                    {
                        _Instance = new T();
                    }
                    catch (InvalidOperationException)
                    {
                        // some child class raising an exception - to make sure the class does not accept instance from outside.
                    }
                }

                return _Instance;
            }
        }

        #region Protected Members

        /// <summary>
        /// There can be only one.
        /// </summary>
        protected Singleton()
        {
            // Ensure thread-safety
            lock (_Mutex)
            {
                // A second construction throws even through new(), which is what keeps the
                // instance single.
                if (_Instance != null)
                    throw new InvalidOperationException("An instance of " + typeof(T).FullName + " has already been created.");
                // The instance is published inside the base constructor, before the derived
                // constructor has finished.
                _Instance = this as T;
            }
        }
        #endregion

        #region Private Members

        static object _Mutex = new object();
        static T _Instance = null;



        #endregion

    }
}
