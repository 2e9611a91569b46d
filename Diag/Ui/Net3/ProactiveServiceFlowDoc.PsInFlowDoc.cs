using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    abstract partial class PsInFlowDoc<T>
    {
        /// <summary>
        /// Keeps the document, its styles and the element (as T), then adds it (OnAdd).
        /// </summary>
        public void Add(ProactiveServiceFlowDoc proactiveServiceFlowDoc, PsStyles psStyles, PsElement psElement)
        {
            ProactiveServiceFlowDoc = proactiveServiceFlowDoc;
            PsStyles = psStyles;
            PsElement = (T)psElement;
            OnAdd();
        }
    }
}
