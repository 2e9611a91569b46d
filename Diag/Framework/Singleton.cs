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
                // The null check and the whole construction happen under the lock, so other
                // threads wait until the instance is fully constructed. If construction fails,
                // the partially built instance is not kept.
                lock (_Mutex)
                {
                    if (_Instance == null)
                    {
                        bool constructed = false;
                        try
                        {
                            _Instance = new T();
                            constructed = true;
                        }
                        catch (InvalidOperationException)
                        {
                            // some child class raising an exception - to make sure the class does not accept instance from outside.
                        }
                        finally
                        {
                            if (!constructed)
                                _Instance = null;
                        }
                    }

                    return _Instance;
                }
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
