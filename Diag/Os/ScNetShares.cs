/*
 * Takes the shares returned by Network.EnumShares as SHARE_INFO_502 records, stores one
 * NetworkShare row per share, then writes a grid view of those rows sorted by share name. All of
 * this runs inside one database transaction begun and ended in Run.
 */
using System.Security.Principal;

using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;


namespace Alvovio.Diag.Os
{
    [DbSchemaVersion("1.0.0.0")]    // Table version
    [DbSchemaVersion("1.3.1.0")] //Changed, limited the the memory usage for array when call NetShareEnum    

    public class ScNetShares : Collector
    {
        public override string ProgressOperation { get { return "ScNetSharesDescription_LT"; } }

        /////////////////////////////////////////////////////////////////////////////////
        //
        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            // Get Net Shares
            Network.SHARE_INFO_502[] shares = Network.EnumShares();
            // A null result from EnumShares writes no share rows, but the view is still written
            // and Run reports Success.
            if (shares != null)
            {
                foreach (Network.SHARE_INFO_502 share in shares)
                {
                    WriteShare(share);
                }
            }

            // Runs after every share row is written, so the view covers them all.
            WriteView();

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Success;
        }


        ////////////////////////////////////////////////////////////////////////////////
        //
        private void WriteShare(Network.SHARE_INFO_502 share)
        {
            NetworkShare rNetworkShare = new NetworkShare();
            rNetworkShare.Name = share.shi502_netname;
            // The type is stored twice: as readable text from ConvertShareType and as the raw
            // numeric value.
            rNetworkShare.TypeStr = Network.ConvertShareType(share.shi502_type);
            rNetworkShare.TypeI = share.shi502_type;
            rNetworkShare.Remark = share.shi502_remark;
            // Maximum and current connection counts are copied as reported, without conversion.
            rNetworkShare.MaxConnections = share.shi502_max_uses;
            rNetworkShare.Connections = share.shi502_current_uses;
            rNetworkShare.Path = share.shi502_path;

            rNetworkShare.Write(Db);
        }

        //---------------------------------------------------------------
        //
        private void WriteView()
        {
            // Output grid view
            Sql sqlz = new Sql(Db, NetworkShareTbl.ToString());
            sqlz.AddFields(
                NetworkShareTbl.Name_LTH,
                NetworkShareTbl.Type_LTHD,
                NetworkShareTbl.Remark_LTH,
                NetworkShareTbl.Connections_LTH,
                NetworkShareTbl.MaxConnections_LTH,
                NetworkShareTbl.Path_LTH
            );
            // Rows appear in ascending share-name order under Network_LT\Shares_LT.
            sqlz.AddOrderBy(NetworkShareTbl.Name_LTH, Sql.OrderBy.Ascending);
            new ScGridView(sqlz, new ObjectName(this), @"Network_LT\Shares_LT").Write(Db);
        }
    }
}
