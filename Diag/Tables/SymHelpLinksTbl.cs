using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Help links a product plug-in registers: which link (Key), its title id, its target id and the brand.
    /// </summary>
    public class SymHelpLinksTbl : Table
    {
        private const string _tableName = "SymHelpLinksTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field KeyI { get { return new Field(_tableName, Fields.KeyI); } }
        public static Field Key_LTH { get { return new Field(_tableName, Fields.Key_LTH); } }
        public static Field ForProduct { get { return new Field(_tableName, Fields.ForProduct); } }
        public static Field CedId { get { return new Field(_tableName, Fields.CedId); } }
        public static Field Brand { get { return new Field(_tableName, Fields.Brand); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            KeyI,
            [FieldEnum(FieldType.String)]
            Key_LTH,
            [FieldEnum(FieldType.String)]
            ForProduct,
            [FieldEnum(FieldType.String)]
            CedId,
            [FieldEnum(FieldType.Integer)]
            Brand,
        }
    }

    public class SymHelpLink : TableRow<SymHelpLink, SymHelpLinksTbl>
    {
        /// <summary>
        /// The link a row is for; stored by number in KeyI and by name in Key_LTH.
        /// </summary>
        public enum Key
        {
            Problem, Solution, Diag, Help, LiveTopicTOC, LiveTopicBase, CustomFiles, EducationKbs, OpenSupportCase, SearchSupportKb, SelsarexSupport, TAU, TAU_Help, VisitForumBeta, VisitProductSupportSite
        }

        [FieldProperty(typeof(SymHelpLinksTbl), SymHelpLinksTbl.Fields.KeyI, SymHelpLinksTbl.Fields.Key_LTH)]
        public Key WhichLink { get; set; }

        [FieldProperty(typeof(SymHelpLinksTbl), SymHelpLinksTbl.Fields.ForProduct)]
        public string ForProduct { get; set; }

        [FieldProperty(typeof(SymHelpLinksTbl), SymHelpLinksTbl.Fields.CedId)]
        public string CedId { get; set; }

        [FieldProperty(typeof(SymHelpLinksTbl), SymHelpLinksTbl.Fields.Brand)]
        public int Brand { get; set; }

        public SymHelpLink()
        {
        }

        public SymHelpLink(Key key, string ltid, string id, int brand)
        {
            WhichLink = key;
            ForProduct = ltid;
            CedId = id;
            Brand = brand;
        }
    }

    /// <summary>
    /// The help links under the program's name: BrileRoLink.Key is SymHelpLink.Key.
    /// </summary>
    public class BrileRoLink : SymHelpLink
    {
    }
}
