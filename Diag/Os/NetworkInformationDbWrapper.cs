/*
 * Database-writable mirrors of the System.Net.NetworkInformation statistics snapshots. Each class
 * derives from Tables.DbVarClass and declares settable properties that match, by name and type,
 * the properties of the library class it mirrors. The internal constructors take a library
 * snapshot and construct a Framework.Properties over that source and the new instance; nothing of
 * that object is kept, so it serves only its effect on this instance. The IPv4 and IPv6 variants
 * of the IP, TCP and UDP statistics are empty subclasses that forward to one base constructor, so
 * both address families share one set of columns. ICMP has separate v4 and v6 classes because
 * their counters differ.
 */
using System.Net.NetworkInformation;

namespace Alvovio.Diag.Os
{
    #region SdIPV4InterfaceStatistics
        /// <summary>
        /// Per-interface IPv4 counters taken from an IPv4InterfaceStatistics snapshot, as opposed
        /// to the machine-wide totals of the classes below.
        /// </summary>
        public class SdIPV4InterfaceStatistics : Tables.DbVarClass<SdIPV4InterfaceStatistics>
    {
        /// <summary>
        /// Every class here returns this same "Os.dll" value to the DbVarClass base.
        /// </summary>
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        public long BytesReceived { get; set; }

        public long BytesSent { get; set; }

        public long IncomingPacketsDiscarded { get; set; }

        public long IncomingPacketsWithErrors { get; set; }

        public long IncomingUnknownProtocolPackets { get; set; }

        public long NonUnicastPacketsReceived { get; set; }

        public long NonUnicastPacketsSent { get; set; }

        public long OutgoingPacketsDiscarded { get; set; }

        public long OutgoingPacketsWithErrors { get; set; }

        /// <summary>
        /// Mirrors the library's output queue length at snapshot time, so unlike the counters
        /// around it this is a current level rather than a running total.
        /// </summary>
        public long OutputQueueLength { get; set; }

        public long UnicastPacketsReceived { get; set; }

        public long UnicastPacketsSent { get; set; }

        // constructors

        public SdIPV4InterfaceStatistics() { }
        /// <summary>
        /// Fills this instance from the library snapshot through Framework.Properties. The public
        /// parameterless constructor above instead leaves every counter at zero.
        /// </summary>
        internal SdIPV4InterfaceStatistics(IPv4InterfaceStatistics source)
        {
            new Framework.Properties<IPv4InterfaceStatistics, SdIPV4InterfaceStatistics>(source, this);
        }
    }
    #endregion

    #region SdIpV4GlobalStatistics, SdIPV6GlobalStatistics and SdIpGlobalStatistics
    /// <summary>
    /// IPv4 and IPv6 global statistics come from the same IPGlobalStatistics type, so these two
    /// classes add nothing and differ only in their type. Both inherit
    /// DbVarClass&lt;SdIpGlobalStatistics&gt;, so the generic base is given the shared base type,
    /// not the subclass.
    /// </summary>
    public class SdIpV4GlobalStatistics : SdIpGlobalStatistics
    {
        public SdIpV4GlobalStatistics() { }
        internal SdIpV4GlobalStatistics(IPGlobalStatistics source) : base(source) { }   
    }

    public class SdIpV6GlobalStatistics : SdIpGlobalStatistics
    {
        public SdIpV6GlobalStatistics() { }
        internal SdIpV6GlobalStatistics(IPGlobalStatistics source) : base(source) { }      
    }   

    /// <summary>
    /// Machine-wide IP figures. DefaultTtl, ForwardingEnabled and the NumberOf fields are current
    /// settings or counts, while the long fields are running totals of packets.
    /// </summary>
    public class SdIpGlobalStatistics : Tables.DbVarClass<SdIpGlobalStatistics>
    {
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        public int DefaultTtl { get; set; } 

        public bool ForwardingEnabled { get; set; } 

        public int NumberOfInterfaces { get; set; }

        public int NumberOfIPAddresses { get; set; }

        public int NumberOfRoutes { get; set; } 

        public long OutputPacketRequests { get; set; }

        public long OutputPacketRoutingDiscards { get; set; }

        public long OutputPacketsDiscarded { get; set; } 

        public long OutputPacketsWithNoRoute { get; set; } 

        public long PacketFragmentFailures { get; set; }

        public long PacketReassembliesRequired { get; set; }

        public long PacketReassemblyFailures { get; set; }

        public long PacketReassemblyTimeout { get; set; }

        public long PacketsFragmented { get; set; }
        
        public long PacketsReassembled { get; set; }
       
        public long ReceivedPackets { get; set; }
      
        public long ReceivedPacketsDelivered { get; set; }
      
        public long ReceivedPacketsDiscarded { get; set; }
      
        public long ReceivedPacketsForwarded { get; set; }
      
        public long ReceivedPacketsWithAddressErrors { get; set; }

        public long ReceivedPacketsWithHeadersErrors { get; set; }

        public long ReceivedPacketsWithUnknownProtocol { get; set; }

        // constructors
        public SdIpGlobalStatistics() : base() { }
        /// <summary>
        /// The V4 and V6 subclasses reach this constructor through their base(source) calls, so any
        /// change here applies to both families.
        /// </summary>
        internal SdIpGlobalStatistics(IPGlobalStatistics source)
        {
            new Framework.Properties<IPGlobalStatistics, SdIpGlobalStatistics>(source, this);
        }
    }
    #endregion


    #region SdTcpV4Statistics and SdTcpStatistics    
    /// <summary>
    /// Empty subclasses over TcpStatistics, one per address family, following the same pattern as
    /// the IP global statistics.
    /// </summary>
    public class SdTcpV4Statistics : SdTcpStatistics 
    {
        public SdTcpV4Statistics() { }
        internal SdTcpV4Statistics(TcpStatistics source) : base(source) { }
    }
    public class SdTcpV6Statistics : SdTcpStatistics 
    {
        public SdTcpV6Statistics() { }
        internal SdTcpV6Statistics(TcpStatistics source) : base(source) { }
    }
    /// <summary>
    /// TCP figures. CurrentConnections is a level at snapshot time and the Maximum and Minimum
    /// fields are limits, while the remaining fields accumulate.
    /// </summary>
    public class SdTcpStatistics : Tables.DbVarClass<SdTcpStatistics>
    {
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        public long ConnectionsAccepted { get; set; }
        
        public long ConnectionsInitiated { get; set; }
        
        public long CumulativeConnections { get; set; }
        
        public long CurrentConnections { get; set; }

        public long ErrorsReceived { get; set; }
        
        public long FailedConnectionAttempts { get; set; }

        public long MaximumConnections { get; set; }

        public long MaximumTransmissionTimeout { get; set; }

        public long MinimumTransmissionTimeout { get; set; }

        public long ResetConnections { get; set; }

        public long ResetsSent { get; set; }

        public long SegmentsReceived { get; set; }

        public long SegmentsResent { get; set; }

        public long SegmentsSent { get; set; }

        // constructors
        public SdTcpStatistics() : base() { }
        /// <summary>
        /// Same single-statement filling pattern, shared by the V4 and V6 subclasses via
        /// base(source).
        /// </summary>
        internal SdTcpStatistics(TcpStatistics source) { new Framework.Properties<TcpStatistics, SdTcpStatistics>(source, this); }
    }
    #endregion

    #region SdUdpV4Statistics and SdUdpStatistics

    /// <summary>
    /// UDP has the same V4/V6 split as TCP. UdpListeners is an int, matching the library type,
    /// while the datagram counters are long.
    /// </summary>
    public class SdUdpV4Statistics : SdUdpStatistics
    {
        public SdUdpV4Statistics() { }
        internal SdUdpV4Statistics(UdpStatistics source) : base(source) { }
    }

    public class SdUdpV6Statistics : SdUdpStatistics
    {
        public SdUdpV6Statistics() { }
        internal SdUdpV6Statistics(UdpStatistics source) : base(source) { }
    }

    public class SdUdpStatistics : Tables.DbVarClass<SdUdpStatistics>
    {
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        public long DatagramsReceived { get; set; }
        
        public long DatagramsSent { get; set; }
        
        public long IncomingDatagramsDiscarded { get; set; }

        public long IncomingDatagramsWithErrors { get; set; }

        public int UdpListeners { get; set; }

        // constructors
        public SdUdpStatistics() : base() { }
        internal SdUdpStatistics(UdpStatistics source) { new Framework.Properties<UdpStatistics, SdUdpStatistics>(source, this); }
    }
    #endregion

    #region SdIcmpV4Statistics & SdIcmpV6Statistics

    /// <summary>
    /// IPv4 ICMP counters in Received/Sent pairs per message kind. The address-mask, source-quench
    /// and timestamp kinds exist only in this class.
    /// </summary>
    public class SdIcmpV4Statistics : Tables.DbVarClass<SdIcmpV4Statistics>
    {
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        
        public long AddressMaskRepliesReceived { get; set; }

        public long AddressMaskRepliesSent { get; set; }

        public long AddressMaskRequestsReceived { get; set; }

        public long AddressMaskRequestsSent { get; set; }

        public long DestinationUnreachableMessagesReceived { get; set; }

        public long DestinationUnreachableMessagesSent { get; set; }

        public long EchoRepliesReceived { get; set; }

        public long EchoRepliesSent { get; set; }

        public long EchoRequestsReceived { get; set; }

        public long EchoRequestsSent { get; set; }

        public long ErrorsReceived { get; set; }

        public long ErrorsSent { get; set; }

        public long MessagesReceived { get; set; }

        public long MessagesSent { get; set; }

        public long ParameterProblemsReceived { get; set; }

        public long ParameterProblemsSent { get; set; }

        public long RedirectsReceived { get; set; }

        public long RedirectsSent { get; set; }

        public long SourceQuenchesReceived { get; set; }

        public long SourceQuenchesSent { get; set; }

        public long TimeExceededMessagesReceived { get; set; }

        public long TimeExceededMessagesSent { get; set; }

        public long TimestampRepliesReceived { get; set; }

        public long TimestampRepliesSent { get; set; }

        public long TimestampRequestsReceived { get; set; }

        public long TimestampRequestsSent { get; set; }

        // constructors
        public SdIcmpV4Statistics() : base() { }
        /// <summary>
        /// Fills from an IcmpV4Statistics snapshot; each property here has a same-named counterpart
        /// on that type.
        /// </summary>
        internal SdIcmpV4Statistics(IcmpV4Statistics source)
        {
            new Framework.Properties<IcmpV4Statistics, SdIcmpV4Statistics>(source, this);
        }

    }

    /// <summary>
    /// IPv6 ICMP counters. The membership, neighbor, router and packet-too-big kinds exist only
    /// here, so the two ICMP classes stay separate rather than being subclasses of one base.
    /// </summary>
    public class SdIcmpV6Statistics : Tables.DbVarClass<SdIcmpV6Statistics>
    {
        protected override string Dll { get { return "Os.dll"; } }

        // Properties
        public long DestinationUnreachableMessagesReceived { get; set; }

        public long DestinationUnreachableMessagesSent { get; set; }

        public long EchoRepliesReceived { get; set; }

        public long EchoRepliesSent { get; set; }

        public long EchoRequestsReceived { get; set; }

        public long EchoRequestsSent { get; set; }

        public long ErrorsReceived { get; set; }

        public long ErrorsSent { get; set; }

        public long MembershipQueriesReceived { get; set; }

        public long MembershipQueriesSent { get; set; }

        public long MembershipReductionsReceived { get; set; }

        public long MembershipReductionsSent { get; set; }

        public long MembershipReportsReceived { get; set; }

        public long MembershipReportsSent { get; set; }

        public long MessagesReceived { get; set; }

        public long MessagesSent { get; set; }

        public long NeighborAdvertisementsReceived { get; set; }

        public long NeighborAdvertisementsSent { get; set; }

        public long NeighborSolicitsReceived { get; set; }

        public long NeighborSolicitsSent { get; set; }

        public long PacketTooBigMessagesReceived { get; set; }

        public long PacketTooBigMessagesSent { get; set; }

        public long ParameterProblemsReceived { get; set; }

        public long ParameterProblemsSent { get; set; }

        public long RedirectsReceived { get; set; }

        public long RedirectsSent { get; set; }

        public long RouterAdvertisementsReceived { get; set; }

        public long RouterAdvertisementsSent { get; set; }

        public long RouterSolicitsReceived { get; set; }

        public long RouterSolicitsSent { get; set; }

        public long TimeExceededMessagesReceived { get; set; }

        public long TimeExceededMessagesSent { get; set; }

        // constructors
        public SdIcmpV6Statistics() : base() { }
        /// <summary>
        /// Fills from an IcmpV6Statistics snapshot in the same way as the IPv4 class.
        /// </summary>
        internal SdIcmpV6Statistics(IcmpV6Statistics source) { new Framework.Properties<IcmpV6Statistics, SdIcmpV6Statistics>(source, this); }
    }
    #endregion
}
