using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Routed events that product controls raise to the windows hosting them.
    /// </summary>
    public static class RoutedEventCollection
    {
        /// <summary>
        /// Raised (bubbling) by a product's debug options control when its debug model changes.
        /// </summary>
        public static readonly RoutedEvent DebugModelChangedEvent = EventManager.RegisterRoutedEvent(
            "DebugModelChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RoutedEventCollection));
    }
}
