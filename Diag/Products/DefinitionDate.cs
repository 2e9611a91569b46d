/*
 * Holds one definition record as three strings (a name, a value name and a date revision), which
 * the DefinitionDates classes keep in their lists.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Products
{
    public class DefinitionDate
    {
        public string Name { get; set; }
        public string ValueName { get; set; }
        public string DateRevision { get; set; }

        /// <summary>
        /// Every field starts as an empty string, never null.
        /// </summary>
        public DefinitionDate()
        {
            Name = string.Empty;
            ValueName = string.Empty;
            DateRevision = string.Empty;
        }

        public DefinitionDate(string name,  string valueName, string dateRevision)
        { 
            Name = name;
            ValueName = valueName;
            DateRevision = dateRevision;
        }        
    }
}
