/*
 * Provides view models for menu buttons. The icon each button shows follows its selection state,
 * and its label is a localized key built from its AppUi.Button name. Setting IsSelected raises
 * change notices for the icon and the label as well. DisplayProductList raises a product filter on
 * AppUi.Current with this button's ProductList and Mode. The generic subclass passes sub-commands
 * on through a typed event.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class MenuButton<T> : MenuButton where T : EventArgs
    {
        public event EventHandler<T> SubCommand;

        public MenuButton(ViewModel viewModel, int order, AppUi.Button button, string iconUriSelected, string iconUriNotSelected)
            : base(viewModel, order, button, iconUriSelected, iconUriNotSelected) { }

        /// <summary>
        /// The arguments are cast with "as", so arguments that are not a T reach the handlers as
        /// null. When nobody is subscribed, the call does nothing.
        /// </summary>
        public override void OnSubCommand(object sender, EventArgs args)
        {
            if (SubCommand != null)
                SubCommand(sender, args as T);
        }
    }

    [Localize]
    public class MenuButton : ViewModel
    {
        private string _IconUriSelected;
        private string _IconUriNotSelected;
        private bool _IsSelected;
        private bool m_isEnabled;

        public ViewModel ViewModel { get; private set; }
        public List<Product> ProductList { get; set; }
        public string UriSource { get { return IsSelected ? _IconUriSelected : _IconUriNotSelected; } }
        public AppUi.Button Button { get; private set; }
        public int Order { get; private set; }
        public FilterProductEventArgs.ModeType Mode { get; set; }
        public bool IsSelected
        {
            get { return _IsSelected; }
            // IconText and UriSource depend on selection, so their notices are raised here to
            // refresh their bindings.
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("UriSource");
                OnPropertyChanged("IconText");
            }
        }
        public LtString IconText { get; private set; }
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                m_isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// New buttons start unselected and enabled, in Product filter mode.
        /// </summary>
        public MenuButton()
        {
            IsSelected = false;
            IsEnabled = true;
            Mode = FilterProductEventArgs.ModeType.Product;
        }

        public MenuButton(ViewModel viewModel, int order, AppUi.Button button, string iconUriSelected, string iconUriNotSelected)
            : this()
        {
            ViewModel = viewModel;
            Order = order;
            Button = button;
            // The label key is derived from the enum name of the button.
            IconText = LtString.AppendLT(Button.ToString());
            _IconUriSelected = iconUriSelected;
            _IconUriNotSelected = iconUriNotSelected;
            // ControlLoaded runs as soon as the button is constructed, with a null sender and null
            // arguments.
            ControlLoaded(null, null);
        }

        /// <summary>
        /// This does nothing by default; MenuButton&lt;T&gt; overrides it to raise SubCommand.
        /// </summary>
        public virtual void OnSubCommand(object sender, EventArgs args)
        {
        }

        public void DisplayProductList()
        {
            AppUi.Current.OnFilterProductList(this, new FilterProductEventArgs(ProductList, Mode));
        }
    }
}
