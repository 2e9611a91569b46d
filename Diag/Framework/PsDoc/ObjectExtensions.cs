using System;

namespace Alvovio.Diag.Framework.PsDoc
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs action on item and gives item back, so an object can be set up within an
        /// expression.
        /// </summary>
        public static T With<T>(this T item, Action<T> action)
        {
            action(item);
            return item;
        }
    }
}
