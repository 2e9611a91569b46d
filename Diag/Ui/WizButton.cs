/*
 * Bindable state for one wizard button: its type, label, enabled and visible flags, and an
 * optional click delegate. Wiz drives each button through DoAction. Every property change raises a
 * notification so a bound view can update.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui
{
    public class WizButton : UiPropertyChange
    {
        public enum Action
        {
            Enabled,
            Disabled,
            Visible,
            NotVisible
        }

        private bool _IsEnabled;
        private bool _IsVisible;
        private String _Text;

        /// <summary>
        /// Fixed at construction and used by Wiz.Button to find the button for a given type.
        /// </summary>
        public WizardButton.Type Type { get; private set; }
        public delegate void Click();
        /// <summary>
        /// Optional. The buttons built by CreateList leave it unset.
        /// </summary>
        public Click ButtonClick { get; set; }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public String Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Buttons start enabled and visible until a page's flags say otherwise.
        /// </summary>
        public WizButton()
        {
            IsEnabled = true;
            IsVisible = true;
        }

        /// <param name="type"></param>
        public WizButton(WizardButton.Type type)
            :this()
        {
            Type = type;
            // The label defaults to the enum member's name, so type Next gets the text "Next".
            Text = Type.ToString();
        }

        /// <param name="type"></param>
        /// <param name="buttonClick"></param>
        public WizButton(WizardButton.Type type, Click buttonClick)
            :this(type)
        {
            ButtonClick = buttonClick;
        }

        /// <param name="action"></param>
        public void DoAction(Action action)
        {
            // The Enabled and Disabled actions touch only IsEnabled, and Visible and NotVisible
            // touch only IsVisible. A button can therefore be hidden while enabled, or shown while
            // disabled.
            switch (action)
            {
                case Action.Disabled:
                    IsEnabled = false;
                    break;

                case Action.Enabled:
                    IsEnabled = true;
                    break;
                case Action.Visible:
                    IsVisible = true;
                    break;

                case Action.NotVisible:
                    IsVisible = false;
                    break;
            }
        }
        
        static internal List<WizButton> CreateList()
        {
            var list = new List<WizButton>();

            // Enum.GetValues returns members ordered by their underlying value, so the list
            // follows that order with one button per member.
            foreach (WizardButton.Type type in Enum.GetValues(typeof(WizardButton.Type)))
                list.Add(new WizButton(type));

            return list;
        }
    }
}
