/*
 * Holds the data types used to describe tools-menu entries. SelsarexCustomMenuItem is a concrete
 * Help.CustomMenuItem with a fixed brand and report mode, plus a fix action and description ID.
 * CustomMenuItemController describes one node of a menu tree by ID, agent-only flag, optional fix
 * action and optional child nodes.
 */
using System.Collections.Generic;

using Help = Alvovio.Help;

using Alvovio.Diag.Reporting;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Database.Reports.Licensing;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Menu items always use the Selsarex brand and filter the report by fired matches.
    /// </summary>
    public class SelsarexCustomMenuItem : Help.CustomMenuItem
    {
        public IFixAction FixAction { get; set; }
        public string DescriptionID { get; set; }

        /// <summary>
        /// The brand and report mode are the same for every instance; only the LTID comes from the
        /// caller.
        /// </summary>
        public SelsarexCustomMenuItem(string ltid)
        {
            this.Brand = Help.ProductBrand.Selsarex;
            this.Mode = Help.OpenReportFileStatus.FilterByFiredMatches;
            this.LTID = ltid;
        }
    }

    public class CustomMenuItemController
    {
        /// <summary>
        /// Stays null until SubMenuItems is assigned, so a leaf node reports null rather than an
        /// empty list and readers must test for null.
        /// </summary>
        private List<CustomMenuItemController> m_lSubMenuItems;

        /// <summary>
        /// Leaves AgentOnly false, so the entry is not limited to agent mode.
        /// </summary>
        public CustomMenuItemController(string id)
        {
            this.ID = id;
            this.AgentOnly = false;
            this.m_lSubMenuItems = null;
        }

        public CustomMenuItemController(string id, bool agentOnly)
        {
            this.ID = id;
            this.AgentOnly = agentOnly;
            this.m_lSubMenuItems = null;
        }

        public bool AgentOnly { get; set; }
        public string ID { get; set; }
        public string DescriptionID { get; set; }

        public List<CustomMenuItemController> SubMenuItems
        {
            get { return this.m_lSubMenuItems; }
            set { this.m_lSubMenuItems = value; }
        }
        
        public IFixAction FixAction { get; set; }
    }
}
