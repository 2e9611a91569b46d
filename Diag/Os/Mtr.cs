/*
 * Traces the route to Host by sending 30 asynchronous pings at once with TTLs 1 to 30. It records
 * one MtrIpAddress for each answering hop, then runs that hop's SendPings on a background worker.
 * Ping blocks on _signalDone. A cancelled or failed ping sets it at once; otherwise it is set when
 * all 30 replies have been counted and no hop's SendPings job is still running. Replies arrive on
 * concurrent callbacks, so the hop list and the counters are only touched under _lock.
 * MtrIpAddresses hands out a copy sorted by TTL, which Save writes to the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    public class Mtr
    {
        /// <summary>
        /// Passed as the SendAsync user state so each callback knows which TTL it answered and
        /// which event to set.
        /// </summary>
        class State
        {
            public int Etl;
            public AutoResetEvent Event;

            public State(int etl, AutoResetEvent resetEvent)
            {
                Etl = etl;
                Event = resetEvent;
            }
        }

        /// <summary>
        /// Milliseconds per echo request. MaxTtl is both the highest TTL sent and the number of
        /// counted replies that marks the trace complete.
        /// </summary>
        const int Timeout = 10000;
        const int MaxTtl = 30;

        public string Host { get; private set; }

        readonly object _lock = new object();

        readonly List<MtrIpAddress> _mtrIpAddresses = new List<MtrIpAddress>();

        readonly AutoResetEvent _signalDone = new AutoResetEvent(false);

        /// <summary>
        /// Only the first Success reply to take the lock is recorded. Every TTL at or beyond the
        /// destination succeeds, so later ones are counted but dropped. For example, with the host
        /// 5 hops away, TTLs 5 to 30 all succeed, and whichever arrives first becomes the
        /// destination entry.
        /// </summary>
        bool _isTraceRtDone;

        int _routeCount;

        int _pendingPings;

        public Mtr(string host)
        {
            Host = host;
        }

        public List<MtrIpAddress> MtrIpAddresses
        {
            get
            {
                lock (_lock)
                {
                    return _mtrIpAddresses.OrderBy(p => p.Ttl).ToList();
                }
            }
        }

        public void Ping()
        {
            // Create a buffer of 0 bytes.
            var data = new byte[0];

            // Send the ping asynchronously.
            for (var ttl = 1; ttl <= MaxTtl; ttl++)
            {
                var options = new PingOptions(ttl, true);    // make ttl go up progressively

                // A new Ping per TTL, since one Ping instance cannot start a second asynchronous
                // request while one is pending.
                var pingSender = new Ping();
                pingSender.PingCompleted += PingCompletedCallback;

                pingSender.SendAsync(Host, Timeout, data, options, new State(ttl, _signalDone));
            }

            _signalDone.WaitOne();
        }

        public MtrResult Save(Db db, string name)
        {
            var result = new MtrResult(name, Host) { MtrIpAddresses = MtrIpAddresses };
            result.Write(db, false);

            return result;
        }

        void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                (e.UserState as State)?.Event.Set();
                return;
            }
            if (e.Error != null)
            {
                (e.UserState as State)?.Event.Set();
                return;
            }

            var reply = e.Reply;

            var state = e.UserState as State;
            if (state == null)
                return;

            var ip = new MtrIpAddress { Ttl = state.Etl, Status = reply.Status };

            switch (reply.Status)
            {
                case IPStatus.Success:
                case IPStatus.TimedOut:
                case IPStatus.TtlExpired:
                    // Any other status leaves IpAddress unset.
                    ip.IpAddress = reply.Address.ToString();
                    break;
            }

            lock (_lock)
            {
                _routeCount++;

                switch (reply.Status)
                {
                    case IPStatus.Success:

                        // we need to add the IP of the destination once, but no more than once
                        if (_isTraceRtDone)
                        {
                            // A dropped duplicate starts no background job, so if it is the last
                            // reply it must release Ping itself.
                            if (_routeCount == MaxTtl && _pendingPings == 0)
                            {
                                state.Event.Set();
                            }

                            return;
                        }

                        _isTraceRtDone = true;

                        break;
                }

                _mtrIpAddresses.Add(ip);
                // Raised inside the same lock as _routeCount, so no callback can see all 30
                // replies counted while this hop's job is not yet included.
                _pendingPings++;
            }

            SdBackgroundWorker.Do(() => ip.SendPings(),
                                  () =>
                                  {
                                      lock (_lock)
                                      {
                                          _pendingPings--;
                                          // Whichever job finishes last, once all replies are
                                          // counted, releases Ping.
                                          if (_routeCount == MaxTtl && _pendingPings == 0)
                                          {
                                              state.Event.Set();
                                          }
                                      }
                                  });
        }
    }
}
