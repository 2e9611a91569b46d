using System;

namespace Alvovio.Diag.Framework
{
    public static class EventArgHandlerExtensions
    {
        /// <summary>
        /// create a EventArg.
        /// </summary>
        public static EventArg<T> CreateArg<T>(this EventHandler<EventArg<T>> eventHandler, T argument)
        {
            return new EventArg<T>(argument);
        }
    }

    /// <summary>
    /// since events require two params, this class can be used to send control and data
    /// </summary>
    public class EventArg<T> : EventArgs 
    {
        //You can use accessor methods, properties, or public fields to enable event subscribers to retrieve the information.
        //https://msdn.microsoft.com/en-us/library/tdz7d7az(v=vs.80).aspx
        public T Value { get; private set; }
        /// <summary>
        /// Value is set once here and cannot be changed afterwards.
        /// </summary>
        public EventArg(T value)
        {
            Value = value;
        }
    }
}
