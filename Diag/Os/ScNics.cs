/*
 * Collects the machine's network adapters into database tables inside one transaction, then stores
 * a report document and a view for them. Firewall profile flags are read first from the network
 * list manager, keyed by adapter GUID, and joined to each adapter through its Id. For each adapter
 * the collector writes a NicTbl row, a NicIpTbl row and a NicIpAddressTbl row per unicast address,
 * and NicIpTbl rows for its gateway, WINS, DHCP and DNS servers. After the adapters it writes one
 * NicGlobal row, using IPv4 and IPv6 flags gathered across all of them. If the collection throws,
 * the transaction is reset and the run is marked aborted.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.ActiveDirectory;
using Alvovio.Diag.Framework.WinApi.IpHelper;
using Alvovio.Diag.Framework.WinApi.NetworkListManager;
using Alvovio.Diag.Framework.WinApi.WindowsFirewall;
using Alvovio.Diag.NetApi;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace Alvovio.Diag.Os
{
	public class ScNics : Framework.Collector
	{
		#region ScriptCmd
		/// <summary>
		/// Both writers share one transaction, so either every row of this run is committed or,
		/// when anything throws, TransactionReset discards them, the error is reported and Aborted
		/// is returned instead of Executed.
		/// </summary>
		public override Tables.SdCmdTbl.Status Run()
		{
			try
			{
				Framework.Sql.TransactionBegin(Db);

				//
				// NIC Information
				//
				WriteNicInfo();

				//
				// NIC View
				//
				WriteNicView();

				Sql.TransactionEnd( this.Db );

				return Tables.SdCmdTbl.Status.Executed;
			}
			catch ( Exception err )
			{
				Sql.TransactionReset( this.Db );
				err.ReportToAlvovio();
				return Tables.SdCmdTbl.Status.Aborted;
			}
		}

		public override string ProgressOperation
		{
			get
			{
				return "ScNicsDescription_LT";
			}
		}
		#endregion

		#region NIC Information

		/// <summary>
		/// Maps one network's category to the matching firewall profile flag; any category other
		/// than domain-authenticated, private or public yields None, which adds nothing when OR-ed
		/// in GetNicProfiles.
		/// </summary>
		private NetFwProfileType2 ProfileFromCategory( NlmNetworkCategory category )
		{
			switch ( category )
			{
				case NlmNetworkCategory.NLM_NETWORK_CATEGORY_DOMAIN_AUTHENTICATED:
					return NetFwProfileType2.NET_FW_PROFILE2_DOMAIN;
				case NlmNetworkCategory.NLM_NETWORK_CATEGORY_PRIVATE:
					return NetFwProfileType2.NET_FW_PROFILE2_PRIVATE;
				case NlmNetworkCategory.NLM_NETWORK_CATEGORY_PUBLIC:
					return NetFwProfileType2.NET_FW_PROFILE2_PUBLIC;
				default:
					return NetFwProfileType2.None;
			}
		}

		/// <summary>
		/// Builds a map from adapter GUID, written upper case in braces to match the form later
		/// looked up with NetworkInterface.Id, to the OR of the profiles of every network connected
		/// through that adapter. If enumeration throws, the entries gathered so far are returned,
		/// and adapters missing from the map get None in WriteNicInfo.
		/// </summary>
		private Dictionary<String, NetFwProfileType2> GetNicProfiles()
		{
			Dictionary<String, NetFwProfileType2> profiles = new Dictionary<string, NetFwProfileType2>();

			// This may fail, we don't want it to stop us collecting the nic data.
			try
			{
				foreach ( var networkConnection in NetworkListManager.GetInstance().GetNetworkConnections() )
				{
					Guid guid = networkConnection.AdapterId;
					string guidstring = "{" + guid.ToString().ToUpperInvariant() + "}";
					NetFwProfileType2 currentProfiles = NetFwProfileType2.None;
					// An adapter can carry several connections, so the earlier flags are taken out
					// and re-added combined; the removal is needed because Add throws on an
					// existing key. For example, a DOMAIN entry met again with a public network
					// becomes DOMAIN | PUBLIC.
					if ( profiles.TryGetValue( guidstring, out currentProfiles ) )
					{
						profiles.Remove( guidstring );
					}
					var network = networkConnection.GetNetwork();
					profiles.Add( guidstring, currentProfiles | ProfileFromCategory( network.Category ) );
				}
			}
			catch
			{
			}

			return profiles;
		}

		private void WriteNicInfo()
		{
			// Get a mapping of the network profile states for each NIC.
			var nicProfiles = GetNicProfiles();

			NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
			bool isAnyIp4 = false;
			bool isAnyIp6 = false;
			// The catch covers the whole loop, so an exception on one adapter skips the remaining
			// adapters, but the NicGlobal row below is still written with the flags set so far.
			try
			{
				foreach ( NetworkInterface nic in nics )
				{
					NetFwProfileType2 profile;
					if ( !nicProfiles.TryGetValue( nic.Id, out profile ) )
					{
						profile = NetFwProfileType2.None;
					}
					// The flags are passed by reference and only ever set to true, so after the
					// loop they tell whether any adapter yielded IPv4 or IPv6 properties.
					WriteNicInfo( nic, profile, ref isAnyIp4, ref isAnyIp6 );
					WriteNicIps( nic );
					WriteNicIpServers( nic );
				}
			}
			catch
			{
			}

			new NicGlobal( IPGlobalProperties.GetIPGlobalProperties(), isAnyIp4, isAnyIp6 ).Write( Db );
		}


		/// <summary>
		/// Inserts one NicTbl row for the adapter, storing type and status both as text and as int
		/// and the profile flags joined in by WriteNicInfo.
		/// </summary>
		void WriteNicInfo( NetworkInterface nic, NetFwProfileType2 profile, ref bool isAnyIp4, ref bool isAnyIp6 )
		{
			bool ok = true;

			using ( var sql = new Sql<NicTbl>( this.Db ) )
			{
				sql.AddField( NicTbl.Id_LTH, nic.Id );
				sql.AddField( NicTbl.Name_LTH, nic.Name );
				sql.AddField( NicTbl.Description_LTH, nic.Description );
				sql.AddField( NicTbl.Type_LTH, nic.NetworkInterfaceType.ToString() );
				sql.AddField( NicTbl.TypeI_LTH, (int) nic.NetworkInterfaceType );
				sql.AddField( NicTbl.Status_LTHD, Language.Append( nic.OperationalStatus.ToString() ) );
				sql.AddField( NicTbl.StatusI, (int) nic.OperationalStatus );
				sql.AddField( NicTbl.Speed_LTH, NicSpeed( nic.Speed ) );
				sql.AddField( NicTbl.SpeedI, nic.Speed );
				if ( nic.OperationalStatus == OperationalStatus.Up ) // Address not valid down at OS level
					sql.AddField( NicTbl.Mac_LTH, MACString( nic.GetPhysicalAddress().ToString() ) );

				IPInterfaceProperties ipInterfaceProperties = nic.GetIPProperties();
				if ( ipInterfaceProperties != null )
				{
					// The IPv4 index and DHCP flag are read only when running on the Clr2 runtime
					// and the adapter supports IPv4; otherwise those columns and isAnyIp4 stay
					// unset. Failures reading either protocol's properties are swallowed so the
					// rest of the row is still inserted.
					if (Framework.App.Current.Clr == Help.Globals.SymHelpProperties.ClrType.Clr2 && nic.Supports( NetworkInterfaceComponent.IPv4 ))
					{
						try
						{
							IPv4InterfaceProperties ipv4Properties = ipInterfaceProperties.GetIPv4Properties();
							if ( ipv4Properties != null )
							{
								sql.AddField( NicTbl.IndexIp4_LTH, ipv4Properties.Index );
								// ok is true here, so this sets isAnyIp4 once any adapter yields
								// IPv4 properties.
								isAnyIp4 |= ok;
								sql.AddField( NicTbl.ipV4DHCPOn_LTH, ipv4Properties.IsDhcpEnabled );
							}
						}
						catch { }
					}
					if ( nic.Supports( NetworkInterfaceComponent.IPv6 ) )
					{
						try
						{
							IPv6InterfaceProperties ipv6Properties = ipInterfaceProperties.GetIPv6Properties();
							if ( ipv6Properties != null )
							{
								sql.AddField( NicTbl.IndexIp6_LTH, ipv6Properties.Index );
								isAnyIp6 |= ok;
								// We don't support IPv6 there is no 'IsDhcpEnabled' property / flag
							}
						}
						catch { }
					}
					sql.AddField( NicTbl.DnsSuffix_LTH, ipInterfaceProperties.DnsSuffix );
					sql.AddField( NicTbl.IsDnsEnabled_LTH, ipInterfaceProperties.IsDnsEnabled );
					sql.AddField( NicTbl.IsDynamicDnsEnabled_LTH, ipInterfaceProperties.IsDynamicDnsEnabled );
				}
				// Stored as the combined int value of the flags; it is None when GetNicProfiles
				// had no entry for this Id.
				sql.AddField(NicTbl.FwProfileType2_LTH, (int)profile);

				sql.Insert();
			}
		}

		/// <summary>
		/// Inserts a dash after every second character except at the end, e.g. 001A2B3C4D5E becomes
		/// 00-1A-2B-3C-4D-5E; an empty input returns an empty string.
		/// </summary>
		string MACString( string macAddress )
		{
			StringBuilder sb = new StringBuilder();
			char[] characters = macAddress.ToCharArray();
			int step = 0;
			while ( step < characters.Length )
			{
				sb.Append( characters[step++] );
				if ( step % 2 == 0 && step < characters.Length )
					sb.Append( "-" );
			}
			return sb.ToString();
		}

		/// <summary>
		/// Speed is in bits per second; only 10, 100 and 1000 million map to a label, any other
		/// value gives an empty string while SpeedI keeps the raw number.
		/// </summary>
		string NicSpeed( long speed )
		{
			string value = "";
			switch ( speed )
			{
				case 10000000:
					value = "10MB";
					break;
				case 100000000:
					value = "100MB";
					break;
				case 1000000000:
					value = "1GB";
					break;
			}
			return value;
		}

		/// <summary>
		/// Numbers each unicast address from 0, so its id is the adapter Id plus a dot and the
		/// index, e.g. {GUID}.0 then {GUID}.1; the same id keys both the NicIpTbl row and the
		/// NicIpAddressTbl row, tying them together.
		/// </summary>
		void WriteNicIps( NetworkInterface nic )
		{
			UnicastIPAddressInformationCollection ips = nic.GetIPProperties().UnicastAddresses;
			int id = 0;
			foreach ( UnicastIPAddressInformation ip in ips )
			{
				string ipId = nic.Id + "." + id.ToString();
				WriteIpAddress( ipId, NicIpTbl.Type.NICIP, ip.Address );
				WriteNicIpAddress( nic.Id, ipId, ip );
				id++;
			}
		}

		void WriteIpAddress( string id, NicIpTbl.Type type, IPAddress address )
		{
			switch ( type )
			{
				case NicIpTbl.Type.DHCP:
					if ( address.ToString().Equals( "255.255.255.255" ) )
						return;
					break;
				case NicIpTbl.Type.WINS:
					if ( address.ToString().Equals( "0.0.0.0" ) )
						return;
					break;
			}

			using ( Sql<NicIpTbl> sql = new Sql<NicIpTbl>( this.Db ) )
			{
				sql.AddField( NicIpTbl.IdFK_LTH, id );
				sql.AddField( NicIpTbl.Type_LTH, Language.Append( type.ToString() ) );
				sql.AddField( NicIpTbl.TypeI, (int) type );
				sql.AddField( NicIpTbl.Address_LTH, address.ToString() );
				sql.AddField( NicIpTbl.AddressFamily_LTH, address.AddressFamily.ToString() );
				sql.AddField( NicIpTbl.IsIPv6LinkLocal_LTH, address.IsIPv6LinkLocal );
				sql.AddField( NicIpTbl.IsIPv6Multicast_LTH, address.IsIPv6Multicast );
				sql.AddField( NicIpTbl.IsIPv6SiteLocal_LTH, address.IsIPv6SiteLocal );
				// ScopeId is read only for IPv6 addresses since IPAddress throws for IPv4; a
				// failure just leaves the column unset.
				if ( address.AddressFamily == AddressFamily.InterNetworkV6 )
				{
					try
					{
						sql.AddField( NicIpTbl.ScopeId_LTH, address.ScopeId );
					}
					catch
					{
					}
				}

				sql.Insert();
			}
		}

		/// <summary>
		/// Writes the details of one unicast address, keyed by the adapter Id with nicIpId pointing
		/// at the matching NicIpTbl row. The lifetime and origin helpers add their fields to this
		/// same statement before the single Insert.
		/// </summary>
		void WriteNicIpAddress( string id, string nicIpId, UnicastIPAddressInformation uniIp )
		{
			using ( Sql<NicIpAddressTbl> sql = new Sql<NicIpAddressTbl>( this.Db ) )
			{
				sql.AddField( NicIpAddressTbl.Id_LTH, id );
				sql.AddField( NicIpAddressTbl.NicIpIdFK_LTH, nicIpId );
				sql.AddField( NicIpAddressTbl.DuplicateAddressDetectionState_LTHD, uniIp.DuplicateAddressDetectionState.ToString() );
				sql.AddField( NicIpAddressTbl.DuplicateAddressDetectionStateI, (int) uniIp.DuplicateAddressDetectionState );

				WriteIpDateValue( uniIp, sql, NicIpAddressTbl.AddressPreferredLifetime_LTH, NicIpAddressTbl.AddressPreferredDate_LTH, IpDateType.Preferred );
				WriteIpDateValue( uniIp, sql, NicIpAddressTbl.AddressValidLifetime_LTH, NicIpAddressTbl.AddressValidDate_LTH, IpDateType.Valid );
				WriteIpDateValue( uniIp, sql, NicIpAddressTbl.DhcpLeaseLifetime_LTH, NicIpAddressTbl.DhcpLeaseDate_LTH, IpDateType.Lease );

				// A null mask is stored as an empty string.
				sql.AddField( NicIpAddressTbl.IPv4Mask_LTH, ( uniIp.IPv4Mask == null ) ? "" : uniIp.IPv4Mask.ToString() );

				sql.AddField( NicIpAddressTbl.IsDnsEligible_LTH, uniIp.IsDnsEligible );
				sql.AddField( NicIpAddressTbl.IsTransient_LTH, uniIp.IsTransient );

				WriteIpOriginValue( uniIp, sql, NicIpAddressTbl.PrefixOrigin_LTH, NicIpAddressTbl.PrefixOriginI, IpOriginType.Prefix );
				WriteIpOriginValue( uniIp, sql, NicIpAddressTbl.SuffixOrigin_LTH, NicIpAddressTbl.SuffixOriginI, IpOriginType.Suffix );

				sql.Insert();
			}
		}

		private enum IpDateType
		{
			Preferred,
			Valid,
			Lease,
		}

		private enum IpOriginType
		{
			Prefix,
			Suffix,
		}

		/// <summary>
		/// Stores a lifetime in seconds and the moment it ends, taken as the current local time
		/// plus that many seconds, e.g. 3600 gives now plus one hour. If reading the property or
		/// building the date throws, the date and possibly the seconds stay unset rather than
		/// failing the row.
		/// </summary>
		void WriteIpDateValue( UnicastIPAddressInformation uniIp, Sql<NicIpAddressTbl> sql, Field secField, Field dateField, IpDateType ipDateType )
		{
			long value = 0;

			try
			{
				switch ( ipDateType )
				{
					case IpDateType.Preferred:
						value = uniIp.AddressPreferredLifetime;
						break;
					case IpDateType.Lease:
						value = uniIp.DhcpLeaseLifetime;
						break;
					case IpDateType.Valid:
						value = uniIp.AddressValidLifetime;
						break;
				}

				sql.AddField( secField, value );
				DateTime dt = ( DateTime.Now + TimeSpan.FromSeconds( value ) );
				sql.AddField( dateField, dt );
			}
			catch ( Exception ) { }
		}


		/// <summary>
		/// Adds the chosen origin as enum name and as int; if reading the property throws, neither
		/// field is added.
		/// </summary>
		void WriteIpOriginValue( UnicastIPAddressInformation uniIp, Sql<NicIpAddressTbl> sql, Field strField, Field intField, IpOriginType ipOriginType )
		{
			int value = 0;
			try
			{
				switch ( ipOriginType )
				{
					case IpOriginType.Prefix:
						value = (int) uniIp.PrefixOrigin;
						sql.AddField( strField, uniIp.PrefixOrigin.ToString() );
						break;
					case IpOriginType.Suffix:
						value = (int) uniIp.SuffixOrigin;
						sql.AddField( strField, uniIp.SuffixOrigin.ToString() );
						break;
				}
				sql.AddField( intField, value );
			}
			catch { }
		}


		/// <summary>
		/// Gateway and server rows are keyed by the adapter Id alone, unlike unicast rows which add
		/// an index suffix, so several rows share one id and are told apart by type.
		/// </summary>
		void WriteNicIpServers( NetworkInterface nic )
		{
			IPInterfaceProperties ipInterfaceProperties = nic.GetIPProperties();
			GatewayIPAddressInformationCollection gW = ipInterfaceProperties.GatewayAddresses;
			foreach ( GatewayIPAddressInformation ip in gW )
			{
				WriteIpAddress( nic.Id, NicIpTbl.Type.GATEWAY, ip.Address );
			}
			WriteNicServerAddresses( nic.Id, NicIpTbl.Type.WINS, ipInterfaceProperties.WinsServersAddresses );
			WriteNicServerAddresses( nic.Id, NicIpTbl.Type.DHCP, ipInterfaceProperties.DhcpServerAddresses );
			WriteNicServerAddresses( nic.Id, NicIpTbl.Type.DNS, ipInterfaceProperties.DnsAddresses );
		}

		void WriteNicServerAddresses(string id, NicIpTbl.Type type, IPAddressCollection addressList )
		{
			foreach ( IPAddress address in addressList )
			{
				WriteIpAddress( id, type, address );
			}
		}

		#endregion

		#region NIC View
		/// <summary>
		/// Loads the NicSummary XAML report embedded in this assembly under this class's namespace,
		/// stores it as a flow document, then stores a view under Network_LT\Nic_LT that points at
		/// the returned document id.
		/// </summary>
		void WriteNicView()
		{
			ObjectName testName = new ObjectName( this );

			long docId = new FlowDoc( "NicSummary", testName, "NicDoc", SdResource.GetString( System.Reflection.Assembly.GetExecutingAssembly(), new ObjectName( this ).NameSpace + "." + "Reports.NicSummary.xaml" ) ).Write( Db );
			new FlowDocView( testName, @"Network_LT\Nic_LT", docId ).Write( Db );
		}

		#endregion
	}
}
