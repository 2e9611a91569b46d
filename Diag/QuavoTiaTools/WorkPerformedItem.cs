using System.ComponentModel;
using Alvovio.Diag.Products.Events;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// One entry of the work-performed list: the work's title, outputs and result, shown expanded
    /// or collapsed.
    /// </summary>
    public class WorkPerformedItem : WorkPerformedEventArgs, INotifyPropertyChanged
    {
        private bool _isExpanded;

        public WorkPerformedItem(WorkPerformedEventArgs args)
            : base(args)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }
    }

    /// <summary>
    /// The dialog a fix that needs safe mode opens after the restart.
    /// </summary>
    public enum SafemodeDialogTarget
    {
        LMI
    }

    /// <summary>
    /// What a case authorisation uploads to the support case.
    /// </summary>
    public enum SfdcUploadType
    {
        WorkPerformed,
        CtuReport,
        Data
    }
}
