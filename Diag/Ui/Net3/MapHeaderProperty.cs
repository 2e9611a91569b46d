/*
 * Holds a column's header text as a localizable string, together with the name of the property
 * that column binds to; the scan view records these while building columns.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class MapHeaderProperty : NotifyPropertyChanged
    {
        public LtString Header { get; set; }

        public string PropertyName { get; private set; }

        public MapHeaderProperty(string header, string propertyName)
        {
            Header = header;
            PropertyName = propertyName;
        }
    }
}
