/*
 * Holds the state shared by fix actions: enabled and visible flags, a reboot flag, a UI activity
 * and a category. A static reboot event is raised through OnRebootNotification.
 */
using System;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Utils;

namespace Alvovio.Diag.Products
{
    public abstract class FixActionBase : IFixAction, IUiAction
    {
        public abstract void DoFix(string Title);

        /// <summary>
        /// The event is static, so one subscription receives notifications from every fix action.
        /// Handlers always get a null sender.
        /// </summary>
        public static event EventHandler RebootNotification;
        protected static void OnRebootNotification()
        {
            if (RebootNotification != null)
            {
                RebootNotification.Invoke(null, new EventArgs());
            }
        }

        /// <summary>
        /// A new action is enabled and visible by default.
        /// </summary>
        public FixActionBase()
        {
            IsEnabled = true;
            IsVisible = true;
        }

        public FixActionBase(bool isEnabled, bool isVisible)
        {
            IsEnabled = isEnabled;
            IsVisible = isVisible;
        }

        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }
        public bool IsRebootRequired { get; set; }

        public UiActivityType Activity { get; set; }
        /// <summary>
        /// Always reports Automated, and assigned values are discarded.
        /// </summary>
        public UiModeType Mode
        {
            get
            {
                return UiModeType.Automated;
            }
            set
            {
            }
        }
        public ProdScan.CategoryType Category { get; set; }
    }
}
