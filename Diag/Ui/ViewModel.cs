using System;
using Alvovio.Diag.Framework;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Base of the view models: the control it drives (object, so that this class names no UI
    /// type), change notification, and the life-cycle of that control (created, loaded, unloaded,
    /// closed, display language changed).
    /// </summary>
    public abstract class ViewModel : UiPropertyChange
    {
        public virtual object Control { get; protected set; }

        /// <summary>
        /// Without a name, the calling property is notified.
        /// </summary>
        public new void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        public event EventHandler Created;
        public event EventHandler Loaded;
        public event EventHandler Unloaded;
        public event EventHandler Closed;

        protected virtual void OnCreated() { }
        protected virtual void OnLoaded() { }
        protected virtual void OnUnloaded() { }
        protected virtual void OnClosed() { }
        /// <summary>
        /// By default the texts are translated again.
        /// </summary>
        protected virtual void OnIsoChanged()
        {
            UpdateIsoText();
        }

        /// <summary>
        /// Translates every text id property (LtString, not marked NonLocalize) into the display
        /// language and notifies it.
        /// </summary>
        protected void UpdateIsoText()
        {
            if (App.Current == null)
                return;
            using (DbLang dblang = App.Current.OpenDbLang())
            {
                foreach (var property in GetType().GetProperties())
                {
                    if (!typeof(LtString).IsAssignableFrom(property.PropertyType) || !property.CanRead ||
                        property.GetIndexParameters().Length > 0 || property.IsDefined(typeof(Language.NonLocalize), true))
                        continue;
                    var text = property.GetValue(this, null) as LtString;
                    if (text != null)
                    {
                        text.SetTranslation(App.Current.Iso, dblang);
                        OnPropertyChanged(property.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Called once the control exists.
        /// </summary>
        protected void ControlCreated()
        {
            OnCreated();
            Created.FireEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The control is shown: follows the display language while shown.
        /// </summary>
        public void ControlLoaded(object sender, EventArgs e)
        {
            if (UiProperties.Current != null)
            {
                UiProperties.Current.IsoChanged -= IsoChanged;
                UiProperties.Current.IsoChanged += IsoChanged;
            }
            OnLoaded();
            Loaded.FireEvent(this, e ?? EventArgs.Empty);
        }

        public void ControlUnloaded(object sender, EventArgs e)
        {
            if (UiProperties.Current != null)
                UiProperties.Current.IsoChanged -= IsoChanged;
            OnUnloaded();
            Unloaded.FireEvent(this, e ?? EventArgs.Empty);
        }

        void IsoChanged(string iso, DbLang local, DbLang sdb)
        {
            OnIsoChanged();
        }

        /// <summary>
        /// Ends the view model: OnClosed, then the Closed event.
        /// </summary>
        public static void Close(ViewModel vm)
        {
            vm.OnClosed();
            vm.Closed.FireEvent(vm, EventArgs.Empty);
        }
    }
}
