/*
 * Reads the current Windows identity's group SIDs, resolves each to an account name through a
 * SymThreadPool, and writes every resulting pair as a CurrentUserGroups row in one database
 * transaction. Workers append to a locked shared list while this thread polls the pool with a 250
 * ms wait, checking for cancel and advancing progress. Rows are written only after the polling
 * loop ends. A cancel stops the pool, rolls back and rethrows; any other error rolls back, is
 * logged and yields Exception status.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class ScCurrentUserGroups : Collector
    {
        /// <summary>
        /// Shared by the worker delegates and the polling loop, so every access locks on the list
        /// itself. Key is the SID string and Value is the account name, or the SID string again
        /// when translation fails.
        /// </summary>
        List<KeyValuePair<string, string>> _CurrentGroups;

        public override string ProgressOperation
        {
            get { return "GetUserGroup_LT"; }
        }

        public override SdCmdTbl.Status Run()
        {
            ResetProgress( ProgressModeType.indeterminate, "GetUserGroup_LT" );
            Sql.TransactionBegin( Db );
            try
            {
                WindowsIdentity currentUser = null;
                currentUser = WindowsIdentity.GetCurrent ();

                if( currentUser != null && currentUser.IsAuthenticated )
                {
                    IdentityReferenceCollection groups = currentUser.Groups;
                    ResetProgress( ProgressModeType.upDownAlvovio, "GetUserGroup_LT",
                        groups.Count, 1 );
                    
                    _CurrentGroups = new List<KeyValuePair<string, string>>();
                    SymThreadPool tp = new SymThreadPool( 10 );

                    foreach( IdentityReference group in groups )
                    {
                        // A per-iteration copy so each queued delegate captures its own group
                        // rather than the single foreach variable.
                        IdentityReference threadlocal_group = group;
                        tp.Begin( delegate( SymThreadPool p )
                        {
                            AddGroup( threadlocal_group );
                        } );
                    }

                    // Counts list entries already reported, and each poll adds one increment per
                    // new entry. For example, a list that grew from 3 to 7 gives 4 increments.
                    // SIDs that AddGroup drops never enter the list, so the total can end below
                    // groups.Count.
                    int completed_groups = 0;
                    try
                    {
                        while( !tp.Wait( 250 ) )
                        {
                            CheckForCancel();
                            lock( _CurrentGroups )
                            {
                                for( ; completed_groups < _CurrentGroups.Count; completed_groups++ )
                                {
                                    IncrementProgress();
                                }
                            }
                        }
                    }
                    catch( OperationCanceledException )
                    {
                        // Stop the queued work before rethrowing, so the outer handler can roll
                        // the transaction back.
                        tp.Cancel();
                        throw;
                    }

                    lock( _CurrentGroups )
                    {
                        foreach( KeyValuePair<string, string> group in _CurrentGroups )
                        {
                            new CurrentUserGroups( group.Key, group.Value ).Write( Db );
                        }
                    }
                }

                Sql.TransactionEnd( Db );
                return SdCmdTbl.Status.Completed;
            }
            catch( OperationCanceledException )
            {
                Sql.TransactionRollBack( Db );
                throw;
            }
            catch( Exception ex )
            {
                Sql.TransactionRollBack( Db );
                ex.ReportTo( ReportException.To.Log, Db );
            }
            return SdCmdTbl.Status.Exception;
        }

        private void AddGroup( IdentityReference group )
        {
            SecurityIdentifier sid = (SecurityIdentifier) group;
            // SIDs that can't map to an account are dropped and get no row.
            if( !sid.IsValidTargetType( typeof( NTAccount ) ) )
                return;

            string name;
            try
            {
                name = ( ( NTAccount ) sid.Translate( typeof( NTAccount ) ) ).Value;
            }
            catch { name = group.Value; }
            
            lock( _CurrentGroups )
            {
                _CurrentGroups.Add( new KeyValuePair<string, string>( group.Value,  name) );
            }
        }
    }
}
