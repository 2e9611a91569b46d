/*
 * View model behind one filter check-box list. SetList wraps the filters it is given and works out
 * whether all of them start checked. SetCheck then marks every entry at once. The entries are the
 * callers' filter objects, so ticking a box changes those filters in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using static Alvovio.Diag.Ui.ViewModel;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class SMRUiFilterListViewModel : UserControlViewModel<SMRUiFilterList>
    {

        [Localize]
        public ObservableCollection<SmrItemFilter> List { get; set; }
        public bool IsAllChecked { get; set; }


        public SMRUiFilterListViewModel(SMRUiFilterList SMRUiFilterList)
            : base(SMRUiFilterList)
        {
        }

        /// <summary>
        /// Must run before SetCheck, which enumerates List. The collection copies references, so
        /// the items remain the caller's filter objects.
        /// </summary>
        public void SetList(List<SmrItemFilter> list)
        {
            List = new ObservableCollection<SmrItemFilter>(list);
            OnPropertyChanged("List");
            // Computed once here. SetCheck and single-box clicks do not recompute it.
            IsAllChecked = AreAllChecked();
            OnPropertyChanged("IsAllChecked");
            UpdateIsoText();
        }

        internal void SetCheck(bool isChecked)
        {
            foreach (SmrItemFilter item in List)
            {
                item.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// An empty list counts as all checked.
        /// </summary>
        private bool AreAllChecked()
        {
            foreach (SmrItemFilter item in List)
            {
                if (item.IsSelected == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
