/*
 * Holds one labeled customer-information field for binding: a localized title, a string value that
 * raises a change notification when set, and the field's category. The second constructor marks
 * the field multi-line and keeps its height as text.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using System;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class CustInfo : NotifyPropertyChanged
    {

        public LtString Title { get; set; }

        private string _Value;
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                // Only Value notifies; later changes to Title, Type, IsMultiLine or Height are not
                // announced to bindings.
                OnPropertyChanged("Value");
            }
        }
        public CustomerInfo.CustomerInfoType Type { get; set; }

        public bool IsMultiLine { get; set; }

        public string Height { get; set; }

        public CustInfo(string isoTitle, CustomerInfo.CustomerInfoType type)
        {
            this.Value = string.Empty;
            this.Title = isoTitle;
            this.Type = type;
            this.IsMultiLine = false;
        }

        public CustInfo(string isoTitle, CustomerInfo.CustomerInfoType type, int height)
            :this(isoTitle, type)
        {
            this.IsMultiLine = true;
            this.Height = height.ToString();
        }

    }
}
