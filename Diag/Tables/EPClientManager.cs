/*
 * Represents one management server entry, built either from client settings or from a console
 * address, and reads such rows back with filtered queries. Both filling constructors derive
 * AddressType from the address text through SetAddressType. The full constructor also derives
 * Protocol from the port pair through SetProtocol, so these stored values come from the inputs
 * rather than being copied. DNS columns start empty and zero, and ResolvedIP chooses between the
 * DNS result and the literal address according to AddressType.
 */
using System;
using System.Collections.Generic;
using System.Data.Sql;
using System.Net;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EPClientManager : TableRow<EPClientManager, EPClientManagerTbl>
    {
        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.DerivationI_LTH, EPClientManagerTbl.Fields.Derivation_LTH)]
        public EPClientManagerTbl.Derivation Derivation { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.ServerListName_LTH)]
        public string ServerListName { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.PriorityBlockName_LTH)]
        public string PriorityBlockName { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.Address_LTH)]
        public string Address { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.HttpPort_LTH)]
        public int HttpPort { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.HttpsPort_LTH)]
        public int HttpsPort { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.ProtocolI_LTH, EPClientManagerTbl.Fields.Protocol_LTH)]
        public EPClientManagerTbl.Protocol Protocol { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.HttpsVerifyCA_LTH)]
        public int HttpsVerifyCA { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.VerifySignatures_LTH)]
        public int VerifySignatures { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.AddressTypeI_LTH, EPClientManagerTbl.Fields.AddressType_LTH)]
        public EPClientManagerTbl.AddressType AddressType { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.DNSIPAddress_LTH)]
        public string DNSIPAddress { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.DNSErrorMessage_LTH)]
        public string DNSErrorMessage { get; set; }

        [FieldProperty(typeof(EPClientManagerTbl), EPClientManagerTbl.Fields.DNSErrorValue_LTH)]
        public int DNSErrorValue { get; set; }

        public string ResolvedIP
        {
            get
            {
                switch (AddressType)
                {
                    case EPClientManagerTbl.AddressType.Hostname:
                        return DNSIPAddress;
                    case EPClientManagerTbl.AddressType.IPv4:
                    case EPClientManagerTbl.AddressType.IPv6:
                        return Address;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Leaves strings null, numbers zero and each enum at its first member (Client, HTTP,
        /// Hostname).
        /// </summary>
        public EPClientManager()
        {
        }

        /// <summary>
        /// Builds a Client entry. Protocol ends up as whatever SetProtocol derives from the
        /// protocol argument and both ports, not the argument as given. For example, HTTPS with
        /// ports 80 and 443 becomes Both, HTTP with 0 and 2443 becomes Unknown, and any protocol
        /// with 80 and 0 becomes HTTP.
        /// </summary>
        public EPClientManager(string serverListName, string priorityBlockName, string address, EPClientManagerTbl.Protocol protocol, int httpPort, int httpsPort, int httpsVerifyCA, int verifySignatures)
        {
            this.ServerListName = serverListName;
            this.PriorityBlockName = priorityBlockName;
            this.Address = address;
            this.Protocol = protocol;
            this.HttpPort = httpPort;
            this.HttpsPort = httpsPort;
            //to handle inconsistent protocol/port pair such as HTTP 0 2443
            SetProtocol(protocol, httpPort, httpsPort);
            this.HttpsVerifyCA = httpsVerifyCA;
            this.VerifySignatures = verifySignatures;
            //to handle Type
            SetAddressType(address);
            // DNS fields start empty with error value 0, which LookupNoDNSErrorValue selects on.
            this.DNSIPAddress = string.Empty;
            this.DNSErrorMessage = string.Empty;
            this.DNSErrorValue = 0;
            this.Derivation = EPClientManagerTbl.Derivation.Client;
        }

        /// <summary>
        /// Builds a Console entry from an address and HTTP port only. HttpsPort keeps its default
        /// 0, and Protocol is set to HTTP without calling SetProtocol. HttpsVerifyCA and
        /// VerifySignatures are set to -1 instead of taking caller values.
        /// </summary>
        public EPClientManager(string address, int httpPort)
        {
            this.ServerListName = string.Empty;
            this.PriorityBlockName = string.Empty;
            this.Address = address;
            this.HttpPort = httpPort;
            this.Protocol = EPClientManagerTbl.Protocol.HTTP;
            this.HttpsVerifyCA = -1;
            this.VerifySignatures = -1;
            //to handle Type
            SetAddressType(address);
            this.DNSIPAddress = string.Empty;
            this.DNSErrorMessage = string.Empty;
            this.DNSErrorValue = 0;
            this.Derivation = EPClientManagerTbl.Derivation.Console;
        }

        /// <summary>
        /// Returns every row, placed in a new list that the caller may change.
        /// </summary>
        public static List<EPClientManager> LookupAll(Db db)
        {
            return new List<EPClientManager>(LookupList(db));
        }

        /// <summary>
        /// Filters on the integer column AddressTypeI_LTH, passing the enum value itself as the
        /// compared value.
        /// </summary>
        public static List<EPClientManager> LookupByAddressType(Db db, EPClientManagerTbl.AddressType addressType)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(EPClientManagerTbl.AddressTypeI_LTH, SqlWhere.Operator.Equals, addressType);
            return new List<EPClientManager>(LookupList(db, whereClause));
        }

        /// <summary>
        /// Selects rows whose DNSErrorValue is 0, which includes rows whose DNS fields still hold
        /// the constructors' starting values.
        /// </summary>
        public static List<EPClientManager> LookupNoDNSErrorValue(Db db)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(EPClientManagerTbl.DNSErrorValue_LTH, SqlWhere.Operator.Equals, 0);
            return new List<EPClientManager>(LookupList(db, whereClause));
        }

        /// <summary>
        /// Combines a raw SQL fragment with an integer match on the derivation. The fragment
        /// compares the string column AddressType_LTH against the AddressType member names, keeping
        /// Hostname and IPv4 and leaving out IPv6 and Unknown.
        /// </summary>
        public static List<EPClientManager> LookupForSecarsTest(Db db, EPClientManagerTbl.Derivation derivation)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(new SqlWhere("(AddressType_LTH='Hostname' OR AddressType_LTH='IPv4')"));
            whereClause.And(EPClientManagerTbl.DerivationI_LTH, SqlWhere.Operator.Equals, derivation);
            return new List<EPClientManager>(LookupList(db, whereClause));
        }

        void SetAddressType(string address)
        {
            try
            {
                IPAddress ipAddress;
                if (IPAddress.TryParse(address, out ipAddress))
                {
                    if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        AddressType = EPClientManagerTbl.AddressType.IPv6;
                    }
                    else
                    {
                        AddressType = EPClientManagerTbl.AddressType.IPv4;
                    }
                }
                else
                {
                    AddressType = EPClientManagerTbl.AddressType.Hostname;
                }
            }
            catch
            {
                AddressType = EPClientManagerTbl.AddressType.Unknown;
            }
        }

        /// <summary>
        /// Derives Protocol from the port pair and uses the protocol argument only to allow HTTPS
        /// or Both. An HTTP port alone gives HTTP whatever was passed. An HTTPS port alone, or both
        /// ports, give HTTPS or Both only when HTTPS was passed. Every other case, such as HTTP
        /// with 80 and 443, both ports 0, or negative ports, gives Unknown.
        /// </summary>
        void SetProtocol(EPClientManagerTbl.Protocol protocol, int httpPort, int httpsPort)
        {
            if (httpPort > 0 && httpsPort == 0)
            {
                Protocol = EPClientManagerTbl.Protocol.HTTP;
            }
            else if (httpPort == 0 && httpsPort > 0 && protocol == EPClientManagerTbl.Protocol.HTTPS)
            {
                Protocol = EPClientManagerTbl.Protocol.HTTPS;
            }
            else if (httpPort > 0 && httpsPort > 0 && protocol == EPClientManagerTbl.Protocol.HTTPS)
            {
                Protocol = EPClientManagerTbl.Protocol.Both;
            }
            else
            {
                Protocol = EPClientManagerTbl.Protocol.Unknown;
            }
        }
    }
}
