/*
 * Word element that also carries a table element name.
 */
namespace Alvovio.Diag.Framework
{
    public class TableElement : WordElement
    {
        public string TableElementName { get; set; }

        public TableElement()
        {
        }
    }
}
