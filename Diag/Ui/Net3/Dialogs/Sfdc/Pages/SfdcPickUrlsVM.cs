/*
 * Modal view model that lets the user pick one URL endpoint from a list. Display fills Urls, shows
 * the window and, once ShowDialog returns, hands back SelectedUrl. OK closes with the current
 * selection; Cancel clears it first, so the caller gets null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alvovio.Diag.Framework;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3.Dialogs.Sfdc.Pages
{
    public class SfdcPickUrlsVM : WindowViewModel<SfdcPickUrls>, IUrlEndpointDisplay
    {
        public ObservableCollection<UrlEndpoint> Urls { get; set; }

        private UrlEndpoint _SelectedUrl;
        public UrlEndpoint SelectedUrl 
        {
            set 
            { 
                _SelectedUrl = value;
                // OK stays disabled until a row is chosen, and turns off again when Cancel sets
                // the selection to null.
                IsOkEnabled = (_SelectedUrl != null); OnPropertyChanged("IsOkEnabled");
            }
            get { return _SelectedUrl; }
        }
        public bool IsOkEnabled { get; set; }

        public UrlEndpoint Display(List<UrlEndpoint> urlEndpoints)
        {
            Urls = new ObservableCollection<UrlEndpoint>(urlEndpoints);
            ShowDialog();
            return SelectedUrl;
        }

        public ICommand OkCmd
        {
            get { return new RelayCommand((o) => { View.Close(); }); }
        }

        public ICommand CancelCmd
        {
            get { return new RelayCommand((o) => { SelectedUrl = null; View.Close(); }); }
        }
    }
}
