using System.Collections.Generic;
using System.ComponentModel;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A page of the support-case upload dialog (SfdcUploadVM), registered by its PageId.
    /// </summary>
    public interface ISfdcSessionViewModel
    {
        SfdcUploadVM Parent { get; set; }
        SfdcUploadVM.Page PageId { get; }
        IEnumerable<ButtonItem> ActionButtons { get; }
        void Reset();
        BackgroundWorker OnSessionClosed();
    }
}
