/*
 * Describes the IP routing table to the Diag framework. IPRouteTbl gives the table name and the
 * column list, and tags each column with a FieldType. IPRoute is the row type, and FieldProperty
 * attributes bind its properties to those columns. Queries name a column through the static Field
 * accessors.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table IPRouteTbl: the IP routing table (destination, mask, gateway, interface, metric).
    /// </summary>
    public class IPRouteTbl : Table
    {
        private const string _tableName = "IPRouteTbl";

        /// <summary>
        /// Static, and it hides the inherited ToString, so IPRouteTbl.ToString() gives the table
        /// name without an instance.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each read builds a new Field from the table name and one Fields value.
        /// </summary>
        public static Field Destination_LTH { get { return new Field(_tableName, Fields.Destination_LTH); } }
        public static Field Mask_LTH { get { return new Field(_tableName, Fields.Mask_LTH); } }
        public static Field Gateway_LTH { get { return new Field(_tableName, Fields.Gateway_LTH); } }
        public static Field Interface_LTH { get { return new Field(_tableName, Fields.Interface_LTH); } }
        public static Field Metric_LTH { get { return new Field(_tableName, Fields.Metric_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Destination_LTH,
            [FieldEnum(FieldType.String)]
            Mask_LTH,
            [FieldEnum(FieldType.String)]
            Gateway_LTH,
            [FieldEnum(FieldType.String)]
            Interface_LTH,
            [FieldEnum(FieldType.Integer)]
            Metric_LTH,
        }
    }

    /// <summary>
    /// A route of IPRouteTbl.
    /// </summary>
    public class IPRoute : TableRow<IPRoute, IPRouteTbl>
    {
        [FieldProperty(typeof(IPRouteTbl), IPRouteTbl.Fields.Destination_LTH)]
        public string Destination { get; set; }

        [FieldProperty(typeof(IPRouteTbl), IPRouteTbl.Fields.Mask_LTH)]
        public string Mask { get; set; }

        [FieldProperty(typeof(IPRouteTbl), IPRouteTbl.Fields.Gateway_LTH)]
        public string Gateway { get; set; }

        [FieldProperty(typeof(IPRouteTbl), IPRouteTbl.Fields.Interface_LTH)]
        public string Interface { get; set; }

        [FieldProperty(typeof(IPRouteTbl), IPRouteTbl.Fields.Metric_LTH)]
        public int Metric { get; set; }
    }
}
