/*
 * Reads the Winsock protocol-provider and namespace-provider catalogs through the Network wrappers
 * and stores them in two tables. It then registers two grid views over those tables under
 * Network_LT\Commands_LT, all in one database transaction. The constructor starts Winsock
 * requesting version 2.2 (0x0202), Dispose calls WSACleanup, and the finalizer calls Dispose if it
 * was never called. The expected order is therefore construct, CollectCatalog, then Dispose. Each
 * table is created before its rows are inserted.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class WinsockShowCatalog
    {
        /// <summary>
        /// Used for every table creation, insert and view; set once and never null once the
        /// constructor returns.
        /// </summary>
        Db _db;

        public WinsockShowCatalog( Db db )
        {
            _db = db;
            if( _db == null )
                throw new ArgumentNullException( "cmd.Db" );
            Network.WSAData wsaData = new Network.WSAData();
            // A nonzero result means startup failed; the exception message is the WSAGetLastError
            // code as text.
            if( Network.WSAStartup( 0x0202, ref wsaData ) != 0 )
                throw new System.ComponentModel.Win32Exception( Network.WSAGetLastError().ToString() );
        }

        /// <summary>
        /// The class does not declare IDisposable, so callers call this directly rather than
        /// through a using block.
        /// </summary>
        public void Dispose()
        {
            Network.WSACleanup();
            // Keeps the finalizer from running, so one explicit Dispose leads to one WSACleanup
            // rather than two.
            GC.SuppressFinalize( this );
        }

        ~WinsockShowCatalog()
        {
            Dispose();
        }

        public void CollectCatalog()
        {
            // Every insert below uses DbException.Throw.Yes, so a database error leaves this
            // method by exception before TransactionEnd is reached.
            Sql.TransactionBegin(_db);
            List<Network.WSAPROTOCOL_INFO> protocolProviders = Network.GetProtocolProviders();
            WriteProtocolProviders(protocolProviders);
            List<Network.WSANAMESPACE_INFO> namespaceProviders = Network.GetNamespaceProviders();
            WriteNamespaceProviders(namespaceProviders);
            WriteViews();
            Sql.TransactionEnd( _db );
        }

        void WriteProtocolProviders( List<Network.WSAPROTOCOL_INFO> info )
        {
            ProtocolProvidersTbl table = new ProtocolProvidersTbl();
            new CreateDb( _db ).TableCreate( table );

            foreach( Network.WSAPROTOCOL_INFO provider in info ) 
            {
                Network.WSAPROTOCOL_INFO localDataStruct = provider;
                string entryType = "";
                // Classified by chain length: 1 is a base provider, above 1 is a chain layered
                // over a base protocol, and 0 or less is a layered provider.
                if( localDataStruct.ProtocolChain.ChainLen == 1 )
                {
                    entryType = "Base Service Provider";
                }
                else if( localDataStruct.ProtocolChain.ChainLen > 1 )
                {
                    entryType = "ProtocolChain layered to base protocol";
                }
                else
                {
                    entryType = "Layered Service Provider";
                }

                Network.GetProviderPath( localDataStruct.ProviderId );
                
                using( Sql<ProtocolProvidersTbl> sql = new Sql<ProtocolProvidersTbl>( _db ) )
                {
                    sql
                        .AddField( ProtocolProvidersTbl.AddressFamilyI,     localDataStruct.iAddressFamily )
                        .AddField( ProtocolProvidersTbl.AddressFamily_LTHD, Language.Append( (ProtocolProvidersTbl.AddressFamilyType)localDataStruct.iAddressFamily ) )
                        .AddField( ProtocolProvidersTbl.ChainLength_LTH,    localDataStruct.ProtocolChain.ChainLen )
                        .AddField( ProtocolProvidersTbl.Description_LTH,    localDataStruct.szProtocol )
                        .AddField( ProtocolProvidersTbl.EntryID_LTH,        (int)localDataStruct.dwCatalogEntryId )
                        .AddField( ProtocolProvidersTbl.EntryType_LTH,      entryType )
                        .AddField( ProtocolProvidersTbl.MaxLength_LTH,      localDataStruct.iMaxSockAddr )
                        .AddField( ProtocolProvidersTbl.MinLength_LTH,      localDataStruct.iMinSockAddr )
                        .AddField( ProtocolProvidersTbl.ProtocolI,          localDataStruct.iProtocol )
                        .AddField( ProtocolProvidersTbl.Protocol_LTHD,      Language.Append( (ProtocolProvidersTbl.ProtocolType)localDataStruct.iProtocol ) )
                        .AddField( ProtocolProvidersTbl.ProviderID_LTH,     localDataStruct.ProviderId.ToString() )
                        .AddField( ProtocolProvidersTbl.SocketTypeI,        localDataStruct.iSocketType )
                        .AddField( ProtocolProvidersTbl.SocketType_LTHD,    Language.Append( (ProtocolProvidersTbl.SocketType)localDataStruct.iSocketType ) )
                        .AddField( ProtocolProvidersTbl.Version_LTH,        localDataStruct.iVersion )
                        .Insert( DbException.Throw.Yes );
                }
            }
        }
        void WriteNamespaceProviders( List<Network.WSANAMESPACE_INFO> info )
        {
            NamespaceProvidersTbl table = new NamespaceProvidersTbl();
            new CreateDb( _db ).TableCreate( table );

            foreach( Network.WSANAMESPACE_INFO provider in info ) 
            {
                using( Sql<NamespaceProvidersTbl> sql = new Sql<NamespaceProvidersTbl>( _db ) )
                {
                    // Enum ToString yields digits for a value with no named member, so a
                    // successful int parse marks an unknown value. For example, if 999 has no
                    // member the column gets "Unknown value: 999", while a named value goes
                    // through Language.Append.
                    string namespaceId = ((NamespaceProvidersTbl.NameSpaceType)(int)provider.dwNameSpace).ToString();
                    int numericId;
                    if( int.TryParse( namespaceId, out numericId ) )
                        namespaceId = "Unknown value: " + namespaceId;
                    else
                        namespaceId = Language.Append( namespaceId );

                    sql
                    .AddField( NamespaceProvidersTbl.Description_LTH, provider.lpszIdentifier )
                    .AddField( NamespaceProvidersTbl.Active_LTH,      provider.fActive )
                    .AddField( NamespaceProvidersTbl.NamespaceID,     (int)provider.dwNameSpace )
                    .AddField( NamespaceProvidersTbl.NamespaceID_LTHD, namespaceId )
                    .AddField( NamespaceProvidersTbl.ProviderID_LTH,  provider.NSProviderId.ToString() )
                    .AddField( NamespaceProvidersTbl.Version_LTH,     (int)provider.dwVersion )
                    .Insert( DbException.Throw.Yes );
                }
            }
        }

        void WriteViews()
        {
            // Both views select a subset of the inserted columns, in the order shown, and are
            // written to the same database as the rows.
            Sql protocol_sql = new Sql( _db, ProtocolProvidersTbl.ToString() );
            protocol_sql
                .AddField( ProtocolProvidersTbl.EntryID_LTH )
                .AddField( ProtocolProvidersTbl.Description_LTH )
                .AddField( ProtocolProvidersTbl.ProviderID_LTH )
                .AddField( ProtocolProvidersTbl.Version_LTH )
                .AddField( ProtocolProvidersTbl.AddressFamily_LTHD )
                .AddField( ProtocolProvidersTbl.MaxLength_LTH )
                .AddField( ProtocolProvidersTbl.MinLength_LTH )
                .AddField( ProtocolProvidersTbl.SocketType_LTHD )
                .AddField( ProtocolProvidersTbl.Protocol_LTHD )
                .AddField( ProtocolProvidersTbl.ChainLength_LTH );

            ScGridView grid = new ScGridView( protocol_sql, new ObjectName(this), @"Network_LT\Commands_LT\ProtocolProviders_LT" );
            grid.Write( _db );

            Sql namespace_sql = new Sql(_db, NamespaceProvidersTbl.ToString());
            namespace_sql
                .AddField( NamespaceProvidersTbl.Description_LTH )
                .AddField( NamespaceProvidersTbl.ProviderID_LTH )
                .AddField( NamespaceProvidersTbl.NamespaceID_LTHD )
                .AddField( NamespaceProvidersTbl.Active_LTH )
                .AddField( NamespaceProvidersTbl.Version_LTH );

            grid = new ScGridView(namespace_sql, new ObjectName(this), @"Network_LT\Commands_LT\NamespaceProviders_LT" );
            grid.Write( _db );
        }

    }
}
