using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Windows Installer feature states (INSTALLSTATE values of MsiQueryFeatureState).
    /// </summary>
    public enum MsiFeatureInstallState
    {
        INSTALLSTATE_UNKNOWN = -1, INSTALLSTATE_ADVERTISED = 1, INSTALLSTATE_ABSENT = 2,
        INSTALLSTATE_LOCAL = 3, INSTALLSTATE_SOURCE = 4, INSTALLSTATE_DEFAULT = 5,
        INSTALLSTATE_INCOMPLETE = -5,
        // The names the MSI helpers compare with (Partial: installation suspended or in progress).
        Local = INSTALLSTATE_LOCAL, Partial = INSTALLSTATE_INCOMPLETE,
    }

    /// <summary>
    /// Table MsiFeatureTbl: an installed product's MSI features with their install state.
    /// </summary>
    public class MsiFeatureTbl : Table
    {
        private const string _tableName = "MsiFeatureTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field InstallStateI { get { return new Field(_tableName, Fields.InstallStateI); } }
        public static Field InstallState_LTHD { get { return new Field(_tableName, Fields.InstallState_LTHD); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name_LTH,
            [FieldEnum(FieldType.Integer)]
            InstallStateI,
            [FieldEnum(FieldType.String)]
            InstallState_LTHD,
        }
    }

    /// <summary>
    /// A row of MsiFeatureTbl; InstallState holds the MsiFeatureInstallState name.
    /// </summary>
    public class MsiFeature : TableRow<MsiFeature, MsiFeatureTbl>
    {
        [FieldProperty(typeof(MsiFeatureTbl), MsiFeatureTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(MsiFeatureTbl), MsiFeatureTbl.Fields.InstallStateI)]
        public int InstallStateI { get; set; }

        [FieldProperty(typeof(MsiFeatureTbl), MsiFeatureTbl.Fields.InstallState_LTHD)]
        public string InstallState { get; set; }

        /// <summary>
        /// The feature of that name, or null when none was collected.
        /// </summary>
        public static MsiFeature Lookup(Db db, string featureName)
        {
            return Lookup(db, new SqlWhere().And(MsiFeatureTbl.Name_LTH, SqlWhere.Operator.Equal, featureName), null);
        }
    }
}
