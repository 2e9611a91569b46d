/*
 * Base model for a gauge row. Each setter stores its value and raises a change notification
 * carrying the property name, so a bound view refreshes. WarningThreshold and ErrorThreshold
 * default to 85 and 90 unless a subclass overwrites them.
 */
using Alvovio.Help;
using Alvovio.Diag.Framework;

using static Alvovio.Diag.Framework.Language;

namespace Alvovio.Diag.Ui.Net3
{
    public class GaugeItem : NotifyPropertyChanged
    {
        public GaugeItem()
        {
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _Detail;
        public string Detail
        {
            get { return _Detail; }
            set
            {
                _Detail = value;
                OnPropertyChanged("Detail");
            }
        }

        private int _Value;
        public int Value
        {
            get { return _Value; }
            // The notification fires on every assignment, even when the value is equal, so each
            // CpuGaugeItem.Update that reads a value re-notifies.
            set
            {
                _Value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Subclasses set their own values after this initializer runs; CpuGaugeItem uses 90 and
        /// 95.
        /// </summary>
        private int _WarningThreshold = 85;
        public int WarningThreshold
        {
            get { return _WarningThreshold; }
            set { 
                _WarningThreshold = value;
                OnPropertyChanged("WarningThreshold");
            }
        }

        private int _ErrorThreshold = 90;
        public int ErrorThreshold
        {
            get { return _ErrorThreshold; }
            set
            {
                _ErrorThreshold = value;
                OnPropertyChanged("ErrorThreshold");
            }
        }
    }
}
