/*
 * Takes the sessions returned by Network.EnumSessions as SESSION_INFO_502 records, stores one
 * NetworkSession row per session, then writes a grid view of those rows sorted by client computer.
 * All of this runs inside one database transaction begun and ended in Run.
 */
using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.DiagApi;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
    [DbSchemaVersion("1.0.0.0")]    // Table version

    public class ScSessions : Collector
    {
        public override string ProgressOperation { get { return "ScSessionsDescription_LT"; } }

        /////////////////////////////////////////////////////////////////////////////////
        //
        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            // Get Session information
            Network.SESSION_INFO_502[] sessions = Network.EnumSessions();
            // A null result writes no session rows; the view is still produced and Run still
            // returns Success.
            if (sessions != null)
            {
                foreach (Network.SESSION_INFO_502 session in sessions)
                {
                    WriteSession(session);
                }
            }

            // Written after all session rows, so the view includes every one.
            WriteView();

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Success;
        }


        ////////////////////////////////////////////////////////////////////////////////
        //
        private void WriteSession(Network.SESSION_INFO_502 session)
        {
            NetworkSession rNetworkSession = new NetworkSession();
            rNetworkSession.Computer = session.sesi502_cname;
            rNetworkSession.User = session.sesi502_username;
            // Active and idle times are copied as the structure reports them, without unit
            // conversion.
            rNetworkSession.NumActiveSecs = session.sesi502_time;
            rNetworkSession.NumIdlSecs = session.sesi502_idle_time;
            rNetworkSession.NumOpens = session.sesi502_num_opens;
            // Client type and transport are stored as text fields of the session record.
            rNetworkSession.ClientType = session.sesi502_cltype_name;
            rNetworkSession.TransportType = session.sesi502_transport;

            rNetworkSession.Write(Db);
        }


        //---------------------------------------------------------------
        //
        private void WriteView()
        {
            // Output grid view
            Sql sqlz = new Sql(Db, NetworkSessionTbl.ToString());
            sqlz.AddFields(
                NetworkSessionTbl.Computer_LTH,
                NetworkSessionTbl.User_LTH,
                NetworkSessionTbl.Transport_LTH,
                NetworkSessionTbl.Opens_LTH,
                NetworkSessionTbl.ActiveSecs_LTH,
                NetworkSessionTbl.IdleSecs_LTH
            );
            // Ascending by computer name, so sessions from the same client appear together.
            sqlz.AddOrderBy(NetworkSessionTbl.Computer_LTH, Sql.OrderBy.Ascending);
            new ScGridView(sqlz, new ObjectName(this), @"Network_LT\Sessions_LT").Write(Db);
        }
    }
}
