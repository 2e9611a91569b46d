/*
 * Contract for applying changes from a PsElement to a Novacode DocX document.
 */
using Novacode;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net4
{
    interface IDocX
    {
        void Modify(DocX docX, Framework.PsElement psElement);
    }
}
