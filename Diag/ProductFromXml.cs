/*
 * Loads a product's scan definitions from the XML script documents embedded in its assembly and
 * attaches them to a ProductWrite. For each file named in ProductFileXml, Parse creates a fresh
 * parser, and ReadFile hands each top-level child to ParseXmlNode. The Product, Version and Scan
 * handlers recurse into their children with ParseXmlNodes only when the node applies to this
 * product, its status and its version. ScriptFile then groups script entries into ProductScan
 * objects keyed by the nearest ancestor Title, adding each new scan to the product's ScanList.
 */
using System;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;
using System.Xml;

using Alvovio.Help.Globals;

namespace Alvovio.Diag
{
    /// <summary>
    /// Populates a product information from an XML file.
    /// </summary>
    public class ProductFromXml : ParseXmlFile
    {
        ProductWrite _Product;

        /// <summary>
        /// Parses all XML files defined for the product
        /// </summary>
        /// <param name="product"></param>
        public static void Parse(ProductWrite product)
        {
            foreach (string f in product.ProductFileXml)
            {
                // Resources are looked up under the product's namespace plus ".Scripts"; a null
                // document skips that file without error.
                XmlDocument doc = SdResource.GetXmlDocument(product.Assembly, product.Source.NameSpace + ".Scripts", f);
                if (doc != null)
                {
                    ProductFromXml parser = new ProductFromXml();
                    parser.ReadFile(doc, product);
                }
            }
        }

        internal void ReadFile(XmlDocument doc, ProductWrite product)
        {
            // Handlers read the target product from this field, so it must be set before any node
            // is parsed.
            _Product = product;

            for (XmlNode node = doc.DocumentElement.FirstChild; node != null; node = node.NextSibling)
            {
                ParseXmlNode(node);
            }
        }

        #region Handle Product Information

        private void Product(XmlNode node)
        {
			string shortname = node.Attributes.GetNamedItem("ShortName").Value;
			string nodeStatus = node.Attributes.GetNamedItem("Status").Value;

			// ShortName is compared case-sensitively, unlike the status wildcard.
			if (shortname.Equals(_Product.ShortName) && IsStatusEqual(nodeStatus))
			{
				ParseXmlNodes(node);
			}
		}

		
		bool IsStatusEqual(string xmlNodeStatus)
		{
			if (xmlNodeStatus.Equals("any", StringComparison.OrdinalIgnoreCase) || xmlNodeStatus.Equals("*", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			// Outside the "any" and "*" wildcards, the attribute must match the enum name of the
			// product's Status exactly, including case.
			return _Product.Status.ToString().Equals(xmlNodeStatus);
		}


		void Version(XmlNode node)
		{
			string version = node.Attributes.GetNamedItem("Version").Value;
            bool accept_notinstalled;
            // A missing or unparsable AcceptNotInstalled attribute falls into the catch and is
            // treated as false.
            try
            {
                accept_notinstalled = bool.Parse(node.Attributes.GetNamedItem("AcceptNotInstalled").Value);
            }
            catch
            {
                accept_notinstalled = false;
            }

			// The flag matters only when either version is empty, for example when no product
			// version is known.
			if (VersionCheck.WillNodeBeParsed(version, _Product.Version, accept_notinstalled))
			{
				ParseXmlNodes(node);
			}
        }

		void Scan(XmlNode node)
		{
			ParseXmlNodes(node);
		}

        /// <summary>
        /// Reads the Script Node
        /// </summary>
        /// <param name="node"></param>
        void ScriptFile(XmlNode node)
        {
            // Search up the tree for the Title because of varying levels of grouping;
            // this allows one group level and writes one product scan,
            // as opposed to writing one product scan for each level down of group
            XmlNode parent = node;
            XmlNode title_node = null;

            // The loop stops only when some ancestor carries a Title, so nested grouping levels
            // without titles share the titled group's scan.
            do
            {
                parent = parent.ParentNode;

                if (parent != null)
                {
                    title_node = parent.Attributes.GetNamedItem("Title");
                }

            } while (title_node == null);
            
            string title = title_node.Value;
            // Reusing an existing scan with the same title lets several script nodes under one
            // titled group collect into a single ProductScan.
            ProductScan product_scan = _Product.FindScan(title);
            if (product_scan == null)
            {
                product_scan = new ProductScan();
                product_scan.Title = title;
                if (parent != null)
                {
                    // Category is parsed from the same titled ancestor that supplied the Title.
                    product_scan.Category = SdConvert.GetEnumItem<ProdScan.CategoryType>(parent.Attributes.GetNamedItem("Category").Value);
                }
                product_scan.Status = SdProdScanTbl.StatusType.NotRun;
                _Product.ScanList.Add(product_scan);
            }

            // The scan is created and added before this OS check, so a titled group appears in
            // ScanList even when none of its scripts match the current OS.
            if ( ! IsForOs(node) )      
            {
                return;
            }

            XmlNode resource_file_node = node.Attributes.GetNamedItem("ResourceFile");
            string resource_file = ( resource_file_node != null ?  resource_file_node.Value : String.Empty );

            string resource_name = node.Attributes.GetNamedItem("ResourceName").Value;
            int level = Convert.ToInt32(node.Attributes.GetNamedItem("Level").Value);
            XmlNode desc_node = node.Attributes.GetNamedItem("Description");
            string description = desc_node == null ? "" : desc_node.Value;
            
            desc_node = node.Attributes.GetNamedItem("ProgressWeight");
            double progress_weight = 1;
            // TryParse leaves progress_weight at 0 on failure, so the default of 1 must be
            // restored.
            if (desc_node != null && ! Double.TryParse(desc_node.Value, out progress_weight))
            {
                progress_weight = 1;
            }

            product_scan.ScriptFileList.Add(new ScriptFile(resource_file, resource_name, level, description, progress_weight));
        }

        private bool IsForOs(XmlNode node)
        {
            if (node.Attributes == null)
            {
                return true;
            }

            XmlNode os_node = node.Attributes.GetNamedItem("OS");
            if (os_node == null)
            {
                return true;
            }

            // This is a case-insensitive substring test of the current platform name against the
            // whole OS attribute, so one attribute can list several platforms.
            return os_node.Value.Contains(OsProperties.Current.CodePlatform.ToString(), StringComparison.OrdinalIgnoreCase);
        }
		#endregion

    }
}
