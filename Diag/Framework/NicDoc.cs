/*
 * Fills a flow document with network adapter details read from the database. It writes a global
 * "IP Configuration" section first, then, for each NIC row, a bold italic heading followed by a
 * two-column label/value table. Every table comes from SetupNicDataTable, and each Add helper
 * appends rows to its single row group, so the call order in NicData is the row order shown. The
 * code uses Db and FlowDocument, which FlowDoc3.Create sets before CreateDoc runs.
 */
using System;
using System.Collections.Generic;

using System.Windows.Documents;
using System.Windows;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;
using Alvovio.Diag.Framework.WinApi;
using WindowsFirewall = Alvovio.Diag.Framework.WinApi.WindowsFirewall;
using System.Data;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Display information about all the NIC cards that is collected with NicFilter 
    /// </summary>
    public class NicDoc : FlowDoc3
    {
        /// <summary>
        /// The global section is written once, before any NIC. After it, each NIC's heading and its
        /// table are added as an adjacent pair.
        /// </summary>
        public override void CreateDoc()
        {
            WriteGlobal();

            List<Nic> nicList = GetNicList();
            foreach (Nic nic in nicList)
            {
                NicName(nic);
                NicData(nic);
            }
        }

        private void WriteGlobal()
        {
            Paragraph para = NicHeader();
            para.Inlines.Add(new Run("IP Configuration"));

            FlowDocument.Blocks.Add(para);

            System.Windows.Documents.Table table = SetupNicDataTable();
            AddNicDataRows(table);
            FlowDocument.Blocks.Add(table);
        }

        private System.Windows.Documents.Table SetupNicDataTable()
        {
            System.Windows.Documents.Table table = new System.Windows.Documents.Table();
            // The two columns are the label and the value, matching the two cells that NicDataRow
            // builds.
            int numOfCol = 2;
            for (int col = 0; col < numOfCol; ++col)
            {
                table.Columns.Add(new TableColumn());
            }

            // One row group is created, and every row-adding helper writes to RowGroups[0], so
            // this group must exist before they run.
            table.RowGroups.Add(new TableRowGroup());

            return table;
        }

        private void AddNicDataRows(System.Windows.Documents.Table table)
        {
            // With no NicGlobal row, the table stays empty but is still added to the document by
            // WriteGlobal.
            NicGlobal nicGlobal = NicGlobal.Lookup(Db);
            if (nicGlobal != null)
            {
                table.RowGroups[0].Rows.Add(NicDataRow("Host Name", nicGlobal.HostName));
                table.RowGroups[0].Rows.Add(NicDataRow("Primary Dns Suffix", nicGlobal.DhcpScopeName));
                table.RowGroups[0].Rows.Add(NicDataRow("Node Type", nicGlobal.NodeType));
                table.RowGroups[0].Rows.Add(NicDataRow("WINS Proxy Enabled", nicGlobal.IsWinsProxyEnabledStr));
                table.RowGroups[0].Rows.Add(NicDataRow("DNS Suffix Search List", nicGlobal.DomainName));
            }
        }

        /// <summary>
        /// Passing empty strings for both cells yields a blank spacer row, which the IP and profile
        /// sections use to separate groups.
        /// </summary>
        private TableRow NicDataRow(string col1, string col2)
        {
            return new TableRow()
            {
                Cells =
            {
                new TableCell(NicText(col1)),
                new TableCell(NicText(col2)),
            }
            };
        }

        private List<Nic> GetNicList()
        {
            SqlWhere where = new SqlWhere();
            where.And(NicTbl.Id_LTH, SqlWhere.Operator.GE, 24);

            return TableRow<Nic, NicTbl>.LookupList(Db, where);
        }

        private void NicName(Nic nic)
        {
            Paragraph para = NicHeader();
            para.Inlines.Add(new Run(nic.TypeOfNic.ToString() + " " + nic.Name + ":"));
            FlowDocument.Blocks.Add(para);
        }

        /// <summary>
        /// Rows are added in this fixed order: the fixed NIC fields, IP/mask pairs, each server
        /// type, the DNS suffix, the network category, leases and then the drivers.
        /// </summary>
        private void NicData(Nic nic)
        {
            System.Windows.Documents.Table table = SetupNicDataTable();

            table.RowGroups[0].Rows.Add(NicDataRow("Connection-specific DNS Suffix", nic.DnsSuffix));
            table.RowGroups[0].Rows.Add(NicDataRow("Description", nic.Description));
            table.RowGroups[0].Rows.Add(NicDataRow("Physical Address", nic.Mac));
            table.RowGroups[0].Rows.Add(NicDataRow("Operational status", nic.Status.ToString()));

            AddIP4(table, nic);

            AddNicServer(table, nic.Id, "Gateway", NicIpTbl.Type.Gateway);
            AddNicServer(table, nic.Id, "DHCP Server", NicIpTbl.Type.Dhcp);
            AddNicServer(table, nic.Id, "WINS Server", NicIpTbl.Type.Wins);
            AddNicServer(table, nic.Id, "DNS Server", NicIpTbl.Type.Dns);

            AddDnsSuffix(table, nic.DnsSuffix);

            // The stored integer is cast to the firewall flags enum so that AddProfileInfo can
            // test individual bits.
            AddProfileInfo(table, (WindowsFirewall.NetFwProfileType2)nic.FwProfileType2);

            AddLease(table, nic.Id);

            AddFileDriverInfo(table, nic.FileDriver);

            FlowDocument.Blocks.Add(table);
        }

        private void AddIP4(System.Windows.Documents.Table table, Nic nic)
        {
            Sql<NicIpTbl> sql = new Sql<NicIpTbl>(Db);
            // The order in AddFields fixes the result columns, so ItemArray[0] is the address and
            // ItemArray[1] is the IPv4 mask in the loop below.
            sql.AddFields(NicIpTbl.Address_LTH, NicIpAddressTbl.IPv4Mask_LTH);
            sql.Join(SqlInst.JoinType.Inner, NicIpAddressTbl.NicIpIdFK_LTH, NicIpTbl.IdFK_LTH);
            sql.Where.And(NicIpTbl.TypeI, SqlWhere.Operator.EQ, (int)NicIpTbl.Type.IP);
            // LIKE with a trailing "%" matches every row whose IdFK_LTH begins with the NIC id.
            // AddNicServer, by contrast, uses an exact match.
            sql.Where.And(NicIpTbl.IdFK_LTH, SqlWhere.Operator.LIKE, nic.Id + "%");

            // A DbException from the query is swallowed, so the NIC still gets its server, lease
            // and driver rows.
            try
            {
                DataTable dt = sql.ExecuteRows();
                foreach (DataRow row in dt.Rows)
                {
                    // A spacer precedes each pair, and one trailing spacer follows only when at
                    // least one pair exists. Two addresses give: blank, IP, mask, blank, IP, mask,
                    // blank.
                    table.RowGroups[0].Rows.Add(NicDataRow("", ""));
                    table.RowGroups[0].Rows.Add(NicDataRow("IP Address", row.ItemArray[0].ToString()));
                    table.RowGroups[0].Rows.Add(NicDataRow("Subnet Mask", row.ItemArray[1].ToString()));
                }

                if (dt.Rows.Count > 0)
                {
                    table.RowGroups[0].Rows.Add(NicDataRow("", ""));
                }
            }
            catch (DbException)
            {
            }
        }

        private void AddNicServer(System.Windows.Documents.Table table, string nicId, string parameter, NicIpTbl.Type serverType)
        {
            SqlWhere where = new SqlWhere();
            where.And(NicIpTbl.TypeI, SqlWhere.Operator.EQ, (int)serverType);
            where.And(NicIpTbl.IdFK_LTH, SqlWhere.Operator.EQ, nicId);

            int i = 0;
            foreach (NicIp dns in TableRow<NicIp, NicIpTbl>.LookupList(Db, where))
            {
                // The post-increment labels only the first row. Two DNS servers give "DNS Server |
                // a" followed by " | b", and no server adds no rows.
                string p = i++ == 0 ? parameter : string.Empty;
                table.RowGroups[0].Rows.Add(NicDataRow(p, dns.Address));
            }
        }

        private void AddDnsSuffix(System.Windows.Documents.Table table, string dnsSuffix)
        {
            if (dnsSuffix.IsNullOrEmpty())
                return;
            
            table.RowGroups[0].Rows.Add(NicDataRow("DNS Connection suffix", dnsSuffix));
        }

        private void AddProfileInfo(System.Windows.Documents.Table table, WindowsFirewall.NetFwProfileType2 netFwProfileType2)
        {
            // Zero means no firewall profile is set, so no spacer or category row is written.
            if(netFwProfileType2 == 0)
                    return;

            string profileInfo = string.Empty;
            // The bits are tested in the order Domain, Private, Public, and only the first match
            // is shown, so a value with both the Domain and Public bits shows "Domain".
            if((netFwProfileType2 & WindowsFirewall.NetFwProfileType2.Domain) == WindowsFirewall.NetFwProfileType2.Domain)
            {
                profileInfo = "Domain";
            }
            else if((netFwProfileType2 & WindowsFirewall.NetFwProfileType2.Private) == WindowsFirewall.NetFwProfileType2.Private)
            {
                profileInfo = "Private";
            }
            else if ((netFwProfileType2 & WindowsFirewall.NetFwProfileType2.Public) == WindowsFirewall.NetFwProfileType2.Public)
            {
                profileInfo = "Public";
            }

            // A nonzero value that has none of the three tested bits leaves the text empty and
            // adds nothing.
            if (profileInfo.IsNullOrEmpty())
                return;

            table.RowGroups[0].Rows.Add(NicDataRow("", ""));
            table.RowGroups[0].Rows.Add(NicDataRow("Network category", profileInfo));
        }

        private void AddLease(System.Windows.Documents.Table table, string nicId)
        {
            SqlWhere where = new SqlWhere();
            where.And(NicIpAddressTbl.PrefixOriginI, SqlWhere.Operator.EQ, (int)NicIpAddressTbl.PrefixOrigin.Dhcp);
            where.And(NicIpAddressTbl.NicIpIdFK_LTH, SqlWhere.Operator.EQ, nicId);

            // One "Lease Expires" row is added for each DHCP-origin address tied to this NIC.
            // There is none when no address came from DHCP.
            foreach (NicIpAddress nicAddresses in TableRow<NicIpAddress, NicIpAddressTbl>.LookupList(Db, where))
            {
                table.RowGroups[0].Rows.Add(NicDataRow("Lease Expires", nicAddresses.DhcpLeaseDate.ToString()));
            }
        }

        private void AddFileDriverInfo(System.Windows.Documents.Table table, string nicfileDriver)
        {
            if (string.IsNullOrEmpty(nicfileDriver))
                return;

            // A value such as "a.sys|b.sys" yields two rows, with the label on the first only.
            // Empty segments, such as from a trailing '|', produce rows with an empty value.
            string[] nicFileDriver = nicfileDriver.Split(new char[] { '|' });
            int i = 0;
            foreach (string driver in nicFileDriver)
            {
                string p = i++ == 0 ? "NIC File Drivers" : string.Empty;
                table.RowGroups[0].Rows.Add(NicDataRow(p, driver));
            }
        }

        /// <summary>
        /// Inside this namespace, Paragraph resolves to the framework's own Paragraph class. Its
        /// Script is left null here, so its Loaded handler does nothing.
        /// </summary>
        private Paragraph NicHeader()
        {
            return new Paragraph { FontSize = 11, FontWeight = FontWeights.Bold, FontStyle = FontStyles.Italic };
        }

        /// <summary>
        /// The fully qualified name picks the plain WPF paragraph for cell text, unlike the
        /// framework's Paragraph that NicHeader uses.
        /// </summary>
        private System.Windows.Documents.Paragraph NicText(string text)
        {
            return new System.Windows.Documents.Paragraph()
            {
                FontSize = 11,
                Inlines =
                {
                    new Run (text)
                }
            };

        }
    }
}
