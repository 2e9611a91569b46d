/*
 * Pings a list of hosts once each and stores one PingStat row per host with its name, status,
 * replying address and round-trip time. Hosts come from the comma-separated Addresses property
 * when it is set and otherwise from a built-in pair; subclasses can override GetPingUrls to supply
 * their own list.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collects ping stats by pinging certain URLs
    /// </summary>
    public class ScPingStat : Collector
    {
        public override string ProgressOperation
        {
            get
            {
                return "ScPingStatDescription_LT";
            }
        }

        /// <summary>
        /// Comma-separated host list; empty entries are dropped, so "a,,b" yields two hosts.
        /// </summary>
        public string Addresses { get; set; } //to read from command line

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            CollectnPingStatistics();

            Sql.TransactionEnd(Db);

            return SdCmdTbl.Status.Complete;
        }

        /// <summary>
        /// Returns the default hosts unless Addresses is non-empty, in which case that list
        /// replaces them entirely.
        /// </summary>
        protected virtual string[] GetPingUrls()
        {
            string[] PingUrl = new string[] { "www.yahoo.com", "liveupdate.alvovio.com" };
            //If Addresses are specified in ConsoleLine, ping these URL.
            if (!string.IsNullOrEmpty(Addresses))
            {
                PingUrl = Addresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return PingUrl;
        }

        private void CollectnPingStatistics()
        {
            using (var s = new Ping())
            {
                var po = new PingOptions();
                po.DontFragment = true;
                // Thirty-two ASCII characters give a 32-byte payload, which is sent with
                // fragmentation disallowed.
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                string[] PingUrl = GetPingUrls();
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                // Milliseconds to wait for each reply.
                int timeout = 120;

                // An Addresses value made only of commas splits to an empty array, so no rows are
                // written.
                if ((PingUrl != null) && (PingUrl.Length > 0))
                {
                    foreach (var item in PingUrl)
                    {
                        PingStat PingLine = new PingStat();
                        PingLine.Name = item;

                        PingReply pr = null;
                        try
                        {
                            // Send throws for problems such as an unresolvable host name; that
                            // case is recorded as Failure with no address.
                            pr = s.Send(item, timeout, buffer, po);
                        }
                        catch (Exception)
                        {
                            pr = null;
                        }
                        if (pr == null)
                        {
                            PingLine.Status = "Failure";
                        }
                        else
                        {
                            // A failed reply can still carry an address, which is kept for the
                            // row.
                            if (pr.Address != null)
                            {
                                PingLine.Address = pr.Address.ToString();
                            }
                            if (pr.Status == IPStatus.Success)
                            {
                                // Round-trip time is in milliseconds and is set only on success.
                                PingLine.TripTime = pr.RoundtripTime.ToString();
                                PingLine.Status = "Success";
                            }
                            else
                            {
                                PingLine.Status = "Failure";
                            }
                        }

                        PingLine.Write(Db);
                    }
                }
            }
        }
    }
} 
