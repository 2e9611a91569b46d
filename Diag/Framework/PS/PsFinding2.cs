/*
 * A PsFinding whose XAML element content sets DisplayPsFinding instead of Action.
 */
using Alvovio.Diag.Framework.PsDoc;
using System.Windows.Markup;

namespace Alvovio.Diag.Framework.PS
{
    [ContentProperty("DisplayPsFinding")]
    public class PsFinding2 : PsFinding
    {
    }
}
