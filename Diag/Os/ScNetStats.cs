/*
 * Collector that writes one snapshot of the TCP, UDP, IP and ICMP statistics, first for IPv4 and
 * then for IPv6, inside a single database transaction. It then registers the NicStats report over
 * those rows.
 */
using System;
using System.Text;
using System.Net.NetworkInformation;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using System.Reflection;

namespace Alvovio.Diag.Os
{
    public class ScNetStats : Collector
    {
        public override string ProgressOperation
        { get { return "ScNetStatsDescription_LT"; } }

        public override Tables.SdCmdTbl.Status Run()
        {

            Sql.TransactionBegin(Db);
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            try
            {
                new Os.SdTcpV4Statistics(properties.GetTcpIPv4Statistics()).Write(Db, false);
                new Os.SdUdpV4Statistics(properties.GetUdpIPv4Statistics()).Write(Db, false);
                new Os.SdIpV4GlobalStatistics(properties.GetIPv4GlobalStatistics()).Write(Db, false);
                new Os.SdIcmpV4Statistics(properties.GetIcmpV4Statistics()).Write(Db, false);
            }
            catch (Exception )
            {
            }
            // Each family has its own try block, so an exception while reading IPv6 statistics
            // still keeps the IPv4 rows. Within a block, the first exception skips that family's
            // remaining writes.
            try
            {
                new Os.SdTcpV6Statistics(properties.GetTcpIPv6Statistics()).Write(Db, false);
                new Os.SdUdpV6Statistics(properties.GetUdpIPv6Statistics()).Write(Db, false);
                new Os.SdIpV6GlobalStatistics(properties.GetIPv6GlobalStatistics()).Write(Db, false);
                new Os.SdIcmpV6Statistics(properties.GetIcmpV6Statistics()).Write(Db, false);
            }
            catch (Exception )
            {
            }
            WriteView();
            Sql.TransactionEnd(Db);
            return Tables.SdCmdTbl.Status.Complete;           
        }
        private void WriteView()
        {
            ObjectName docName = new ObjectName(this);
            // The NicStats.xaml resource is stored as a FlowDoc, and the id returned by its Write
            // links the view created on the next line.
            long drDocId = new Tables.FlowDoc("NetworkStats", SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.Os.Reports.NicStats.xaml"), new ObjectName()).Write(Db);
            new FlowDocView(docName, "Network_LT\\NicStats_LT", drDocId).Write(Db);
        }
            
    }
}
