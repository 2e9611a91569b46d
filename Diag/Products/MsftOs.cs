/*
 * Registers the operating system as a hidden product plugin named MsftOs_LT, of type Os and brand
 * Alvovio, at version 10.1 with an unknown status. Its optional scripts come from MsftOsOptional,
 * and its one advanced options page, MsftOsScanOptionsVm, applies only to the InfoCollection
 * category. CollectProduct writes an OS summary document built from an embedded XAML resource into
 * Db. LookupFix hands out the clock autofix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Reflection;
using Alvovio.Diag;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Help;
using Alvovio.Help.ScriptEngine;


namespace Alvovio.Diag.Products
{
    public class MsftOs : ProductWrite, IAutofixProductPlugin
    {
        public const string ProductName = "MsftOs_LT";
        /// <summary>
        /// MsftOsScanOptionsVm uses this short name as the key to find this plugin in the global
        /// plugin table.
        /// </summary>
        public const string ProductShortName = "MsftOs";


        #region ProductWrite Overrides
        /// <summary>
        /// The setters here and on Type, IsDisplayed and Source are empty, so any assignment is
        /// dropped and the getters keep returning fixed values.
        /// </summary>
        public override string Name { get { return ProductName; } set { } }
        public override string ShortName { get { return ProductShortName; } set { } }

        public override ProductType Type { get { return ProductType.Os; } set { } }
        public override ProductBrand Brand { get { return ProductBrand.Alvovio; } }

        public override bool IsDisplayed { get { return false; } set { } }

        public override IEnumerable<OptionalScript> DefaultOptionalScripts
        { get { return MsftOsOptional.Scripts; } }

        public override IEnumerable<IAdvancedScanOptionsUi> CreateAdvancedScanOptionsUi()
        {
            var advancedUiInterfaces = new List<IAdvancedScanOptionsUi>();
            advancedUiInterfaces.Add(new MsftOsScanOptionsVm());

            return advancedUiInterfaces;
        }

        /// <summary>
        /// Only one category is listed, matching the single page that CreateAdvancedScanOptionsUi
        /// returns.
        /// </summary>
        public override IEnumerable<CategoryType> CategoriesWithAdvancedScanOptions
        {
            get
            {
                return new CategoryType[] { CategoryType.InfoCollection };
            }
        }

        public override List<string> ProductFileXml
        { get { return new List<string> { "MsftOs.xml" }; } }

        public override Assembly Assembly
        { get { return Assembly.GetExecutingAssembly(); } }

        public override ObjectName Source { get { return new ObjectName(this); } set { } }

        public override void CollectProduct()
        {
            // The XAML text is read from a resource embedded in this assembly and stored in Db as
            // a FlowDoc named OsSummary under "Os".
            new FlowDoc("OsSummary", SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_MsftOS.xaml"), new ObjectName(), "Os")
                .Write(Db);
        }

        public override void OnInit()
        {
            Status = ProductStatus.Unknown;

            Version = "10.1";
        }

        #endregion

        /// <summary>
        /// The fix the clock row of the OS script offers (MsftOs|RHC_SystemDateTime); null for any other id.
        /// </summary>
        public IAutofixHandler LookupFix(string id)
        {
            // The id match is exact and case-sensitive, so "rhc_systemdatetime" gets null. Each
            // call builds a new Autofix.
            return id == "RHC_SystemDateTime" ? new RHC_SystemDateTime.Autofix(true) : null;
        }
    }
}
