using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A Windows Installer product of MsiProductTbl. Its features and applied patches are asked
    /// of the Windows Installer (msi.dll) by product code; where there is no msi.dll that throws.
    /// </summary>
    public class MsiProductInfo : TableRow<MsiProductInfo, MsiProductTbl>
    {
        [FieldProperty(typeof(MsiProductTbl), MsiProductTbl.Fields.ProductName_LTH)]
        public string m_product_name { get; set; }

        [FieldProperty(typeof(MsiProductTbl), MsiProductTbl.Fields.ProductCode_LTH)]
        public string m_product_code { get; set; }

        public List<MsiProductFeature> features = new List<MsiProductFeature>();
        public List<MsiProductPatch> patches = new List<MsiProductPatch>();

        /// <summary>
        /// The first product the where selects, or null; its patches and features are filled only
        /// when asked for.
        /// </summary>
        public static MsiProductInfo LookupProduct(Db db, SqlWhere where, bool withPatches, bool withFeatures)
        {
            MsiProductInfo product = Lookup(db, where, null);
            if (product != null)
            {
                if (withPatches) product.patches = MsiProductPatch.Enum(product.m_product_code);
                if (withFeatures) product.features = MsiProductFeature.Enum(product.m_product_code);
            }
            return product;
        }

        public static List<MsiProductInfo> LookupAllProducts(Db db)
        {
            return LookupList(db);
        }

        public static List<MsiGuid> LookupAllProductGuids(Db db)
        {
            return LookupList(db).ConvertAll(product => new MsiGuid(product.m_product_code));
        }
    }

    /// <summary>
    /// A product code, the product's GUID in braces.
    /// </summary>
    public class MsiGuid
    {
        public string m_guid { get; private set; }

        public MsiGuid(string guid)
        {
            m_guid = guid;
        }
    }

    public class MsiProductFeature
    {
        public string m_feature_name { get; private set; }
        public MsiFeatureInstallState m_install_state { get; private set; }

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern uint MsiEnumFeatures(string szProduct, uint iFeatureIndex, StringBuilder lpFeatureBuf, StringBuilder lpParentBuf);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern int MsiQueryFeatureState(string szProduct, string szFeature);

        /// <summary>
        /// Each feature of the product with its installed state.
        /// </summary>
        internal static List<MsiProductFeature> Enum(string productCode)
        {
            var list = new List<MsiProductFeature>();
            var feature = new StringBuilder(39);   // feature ids are at most 38 characters
            var parent = new StringBuilder(39);
            for (uint i = 0; MsiEnumFeatures(productCode, i, feature, parent) == 0; i++)
            {
                list.Add(new MsiProductFeature { m_feature_name = feature.ToString(),
                    m_install_state = (MsiFeatureInstallState)MsiQueryFeatureState(productCode, feature.ToString()) });
            }
            return list;
        }
    }

    public class MsiProductPatch
    {
        public string m_display_name { get; private set; }

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern uint MsiEnumPatchesEx(string szProductCode, string szUserSid, uint dwContext, uint dwFilter, uint dwIndex,
            StringBuilder szPatchCode, StringBuilder szTargetProductCode, out uint pdwTargetProductContext,
            StringBuilder szTargetUserSid, ref uint pcchTargetUserSid);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        static extern uint MsiGetPatchInfoEx(string szPatchCode, string szProductCode, string szUserSid, uint dwContext,
            string szProperty, StringBuilder lpValue, ref uint pcchValue);

        /// <summary>
        /// The patches applied to the product, in any install context, by display name.
        /// </summary>
        internal static List<MsiProductPatch> Enum(string productCode)
        {
            var list = new List<MsiProductPatch>();
            var patch = new StringBuilder(39);
            var target = new StringBuilder(39);
            var sid = new StringBuilder(256);
            uint context, sidLength = 256;
            // Context 7: user-managed, user-unmanaged and machine; filter 1: applied patches.
            for (uint i = 0; MsiEnumPatchesEx(productCode, null, 7, 1, i, patch, target, out context, sid, ref sidLength) == 0; i++, sidLength = 256)
            {
                var name = new StringBuilder(1024);
                uint nameLength = 1024;
                if (MsiGetPatchInfoEx(patch.ToString(), target.ToString(), sid.Length == 0 ? null : sid.ToString(), context,
                                      "DisplayName", name, ref nameLength) == 0)
                {
                    list.Add(new MsiProductPatch { m_display_name = name.ToString() });
                }
            }
            return list;
        }
    }
}
