/*
 * Casts the incoming PsElement to T and stores it in Element before OnModify runs; a mismatched
 * element throws InvalidCastException first.
 */
using Novacode;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net4
{
    abstract class DocX<T> :IDocX where T : PsElement
    {
        protected abstract void OnModify(DocX docX);
        protected T Element { get; set; }

        public void Modify(DocX docX, PsElement psElement)
        {
            Element = (T)psElement;
            OnModify(docX);
        }
    }
}
