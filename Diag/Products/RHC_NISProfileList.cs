/*
 * Checks the ProfileList "Public" value in both the 32-bit and 64-bit registry views and compares
 * each with %SystemDrive%\Users\Public. Run turns the outcome into tests: NoData when either
 * lookup fails, Error when the value is missing, empty or of the wrong kind, Warning when it holds
 * a different path, and Ok otherwise. CanFixNow offers the nested Autofix only after Error or
 * Warning. After a user prompt, Autofix writes the expected path as an expandable string into both
 * views. Success in both views sets a database flag that Autofix.IsCompleted reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Help;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using Alvovio.Diag.Tables;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Products
{
	/// <summary>
	/// This report checks the Public Profile Registry entry
	/// where the default Public User profile directory is
	/// specified.
	/// </summary>
	public class RHC_NISProfileList : ReporterWithAutofix
	{
		/// <summary>
		/// The progress text names the product through the display-name lookup below rather than
		/// through the raw ForProduct key.
		/// </summary>
		public override string ProgressOperation
		{
			get { return LtString.Format( "RHC_NISProfileList_LT", ForProductDisplayName ); }
		}

		#region Reporter implementation

		public override CategoryType Category
		{
			get { return CategoryType.Integration; }
		}

		public override string Overview
		{
			get { return LtString.Format( "RHC_NISProfileList_Overview_LT", ForProductDisplayName  ); }
		}

		/// <summary>
		/// Resolves ForProduct to a friendly name through the application's plugin table. If no
		/// plugin is registered under that key, or the plugin is not a ProductWrite, the raw
		/// ForProduct string is returned instead.
		/// </summary>
		private string ForProductDisplayName
		{
			get
			{
				IProductPlugin pw;
				if( !Diag.Framework.App.Current.ProductPlugins.TryGetValue( ForProduct, out pw ) )
					return ForProduct;

				Diag.ProductWrite productPlugin = pw as Diag.ProductWrite;
				if( productPlugin == null )
					return ForProduct;

				return productPlugin.Name;
			}
		}

		public override string Problem
		{
			get { return ""; }
		}

		public override List<RptKb> RptKbList
		{
			get { return new List<RptKb>(); }
		}

		protected override bool AddNameToSource
		{
			get { return true; }
		}

        /// <summary>
        /// The short name is the product key itself, the same value that Run uses to build Name.
        /// </summary>
        public override string ShortName
        {
            get { return ForProduct; }
        }

		/// <summary>
		/// XP and XP Media Center are excluded before the base initialization runs. XP 64-bit is
		/// not excluded here; for it, Run reports NotApplicable instead.
		/// </summary>
		public override void InitReport()
		{
			if( SdOs.OsType.WinXP == SelsarexProductWrite.InstalledOS.OsType
				|| SdOs.OsType.WinXPMediaCenter == SelsarexProductWrite.InstalledOS.OsType )
			{
				CanRun = false;
			}

			base.InitReport();
		}

		#endregion // Reporter implementation


		#region RptReporterWithAutofix Implementation


		/// <summary>
		/// Autofix is offered only after a Warning or Error result. Ok, NoData and NotApplicable
		/// leave nothing to fix.
		/// </summary>
		protected internal override bool CanFixNow
		{
			get { return Status == Tables.SdRptTbl.StatusType.Error
				|| Status == Tables.SdRptTbl.StatusType.Warning; }
		}

		/// <summary>
		/// The same text, prefixed with "Autofix_", names the database flag that IsCompleted reads
		/// and DoFix writes. Those two literals must stay equal for IsCompleted to see a completed
		/// fix.
		/// </summary>
		private const string _AutofixId = "NIS|RHC_NISProfileList";

		public override string AutofixId
		{
			get { return _AutofixId; }
		}

		#endregion // RptReporterWithAutofix


		#region Constructor

		public RHC_NISProfileList()
        {
            CheckForDuplicateCmd = false;
			// Titles cover Ok, Warning and Error only. NoData and NotApplicable get no title from
			// this list.
			RptTitleList.AddRange( new RptTitle[]
			{
				new RptTitle( Tables.SdRptTbl.StatusType.Ok,      "RHC_NISProfileList_Title_Ok_LT" ),
				new RptTitle( Tables.SdRptTbl.StatusType.Warning, "RHC_NISProfileList_Title_Warning_LT" ),
				new RptTitle( Tables.SdRptTbl.StatusType.Error,   "RHC_NISProfileList_Title_Error_LT" ) 
			} );
        }

		#endregion // Constructor


		#region Run

		/// <summary>
		/// The nested Autofix class also reads these constants, so the check and the fix always use
		/// the same key, value name and expected text.
		/// </summary>
		private const string KeyPath = @"HKLM\Software\Microsoft\Windows NT\CurrentVersion\ProfileList";
		private const string ValueName = "Public";
		/// <summary>
		/// The expected text is compared unexpanded. A value already written as C:\Users\Public
		/// therefore does not match and produces a Warning.
		/// </summary>
		private const string ExpectedValue = @"%SystemDrive%\Users\Public";

		public override Tables.SdCmdTbl.Status Run()
		{
			// Name can create an exception if ForProduct is set
			// after the constructor.
			Name = "PublicProfile_" + ForProduct;

			// The whole XP family, including 64-bit, is not applicable. Run returns Complete here
			// without adding any test.
			if( SdOs.OsType.WinXP == SelsarexProductWrite.InstalledOS.OsType
				|| SdOs.OsType.WinXPMediaCenter == SelsarexProductWrite.InstalledOS.OsType
				|| SdOs.OsType.WinXP64 == SelsarexProductWrite.InstalledOS.OsType )
			{
				Status = StatusType.NotApplicable;
				return Tables.SdCmdTbl.Status.Complete;
			}

			StRegValue regValue32 = null, regValue64 = null;

			// Each view is looked up in its own try, so a failure in one view is reported while
			// the other lookup still runs. A failed lookup leaves its variable null.
			try
			{
				regValue32 = StRegValue.LookupByPath( Db, KeyPath, ValueName, SystemView.Bit32 );
			}
			catch( Exception ex )
			{
				ex.ReportToAlvovio( Db );
			}

			try
			{
				regValue64 = StRegValue.LookupByPath( Db, KeyPath, ValueName, SystemView.Bit64 );
			}
			catch( Exception ex )
			{
				ex.ReportToAlvovio( Db );
			}

			// A null in either view means the lookup itself failed. A single NoData test is added
			// and no value checks run.
			if( regValue32 == null || regValue64 == null )
			{
				AddTest( new RptTestSingleCol
						( "NisProfileList", StatusType.NoData,
							"RHC_NISProfileList_NoData_LT" ) );
			}
			else if( regValue32.IsPresent() && regValue64.IsPresent() )
			{
				// The type check adds its own Error test but does not stop the checks below. A
				// wrongly typed value can therefore also produce a second test: ValueEmpty,
				// Warning or Ok.
				if( IsIncorrectType( regValue32 ) || IsIncorrectType( regValue64 ) )
				{
					AddTest( new RptTestSingleCol
							( "NisProfileListValueType", StatusType.Error,
								"RHC_NISProfileList_IncorrectValueType_LT" ) );
				}

				if( String.IsNullOrEmpty( regValue32.Value )
					|| String.IsNullOrEmpty( regValue64.Value ) )
				{
					AddTest( new RptTestSingleCol
							( "NisProfileList", StatusType.Error,
								"RHC_NISProfileList_ValueEmpty_LT" ) );
				}
				else if( !regValue32.Value.Equals( ExpectedValue,
													StringComparison.OrdinalIgnoreCase ) )
				{
					AddTest( new RptTestSingleCol
							( "NisProfileList", StatusType.Warning,
								LtString.Format( "RHC_NISProfileList_ValueDifferent_LT",
								                 regValue32.Value ) ) );
				}
				else if( !regValue64.Value.Equals( ExpectedValue,
													StringComparison.OrdinalIgnoreCase ) )
				{
					AddTest( new RptTestSingleCol
							( "NisProfileList", StatusType.Warning,
								LtString.Format( "RHC_NISProfileList_ValueDifferent_LT",
												 regValue64.Value ) ) );
				}
				else
				{
					AddTest( new RptTestSingleCol
							 ( "NisProfileList", StatusType.Ok,
								 "RHC_NISProfileList_ValueFound_LT" ) );
				}
			}
			else
			{
				// This branch is reached when both lookups returned objects but at least one value
				// is absent from its view.
				AddTest( new RptTestSingleCol
						( "NisProfileList", StatusType.Error,
							"RHC_NISProfileList_ValueNotFound_LT" ) );
			}

			return Tables.SdCmdTbl.Status.Complete;
		}

		/// <summary>
		/// A value is the right kind when it is an expandable string, or a plain string with no '%'
		/// in it. For example, a plain string "%SystemDrive%\Users\Public" is flagged, because its
		/// variable would not be expanded. A plain string "C:\Users\Public" passes here and is
		/// caught by the value comparison instead. Any other kind, such as a DWORD, is flagged.
		/// </summary>
		private static bool IsIncorrectType( StRegValue value )
		{
			if( value.Type == RegValueKind.StringExpand )
				return false;

			if( value.Type == RegValueKind.String
				&& !value.Value.Contains( "%" ) )
				return false; // then this is probably OK

			return true;
		}

		#endregion
        /// <summary>
        /// The fix runs on demand and reuses the outer report's key path, value name and expected
        /// value.
        /// </summary>
        public class Autofix : IAutofixHandlerImmediate
        {
            #region IAutofixHandler implementation

            /// <summary>
            /// Reads the flag that DoFix sets after a full success. A missing flag defaults to
            /// false, and any exception while opening the database or reading the flag also yields
            /// false.
            /// </summary>
            public bool IsCompleted
            {
                get
                {
                    try
                    {
                        using (var db = App.Current.Sdb.OpenDb())
                        {
                            return DbVar.Get<bool>(db, "Autofix_NIS|RHC_NISProfileList", false);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Asks the user to fix and reboot now, fix and reboot later, or cancel. Both fix
            /// choices run DoFix; on failure an error box is shown and an Error result is returned.
            /// Reboot-now returns a success that requests a reboot, without the confirmation box.
            /// Reboot-later falls through to the confirmation box and a plain success. Any other
            /// answer counts as a cancel.
            /// </summary>
            public Diag.Reporting.AutofixResult Fix( out string error_msg)
            {
                error_msg = null;
                switch( LtMessageBox.Show( "AutofixProfileListRebootPrompt_LT", null,
                  new[]{ "FixRebootNow_LT", "FixRebootLater_LT", "Cancel_LT" } ) )
                {
                    case "FixRebootNow_LT":
                        if( !DoFix() )// then error
                        {
                            LtMessageBox.Show( "FixError_LT", null );
                            return new AutofixResult().Error( "AgentTool_User_Error_LT" );
                        }

                        return new AutofixResult().SucceededReboot( true, "AgentTool_User_Success_LT" );

                    case "FixRebootLater_LT":
                        if( !DoFix() )// then error
                        {
                            LtMessageBox.Show( "FixError_LT", null );
                            return new AutofixResult().Error( "AgentTool_User_Error_LT" );
                        }
                        break;

                    default:
                        return new AutofixResult().Canceled( "AgentTool_User_Cancelled_LT" );
                };

                LtMessageBox.Show( "ProfileListAutofixSucceeded_LT", null );

                return new AutofixResult().Succeeded( "AgentTool_User_Success_LT" );
            }

            #endregion

            /// <summary>
            /// Writes the expected text as an expandable string into the 32-bit view and then the
            /// 64-bit view, counting each write that TrySetValue confirms. A key that cannot be
            /// opened is skipped. Only a count of two sets the completion flag and returns true.
            /// For example, a good 32-bit write with a null 64-bit key gives a count of 1 and
            /// false, while the 32-bit value stays changed. An exception keeps the count reached so
            /// far, so true comes back after an exception only if it was thrown while setting the
            /// flag.
            /// </summary>
            private bool DoFix()
            {
                int fixedCount = 0;
                try
                {
                    using( WritableRegKey key = WritableRegKey.Open( KeyPath,
                                                                     SystemView.Bit32,
                                                                     WritableRegKey.DesiredAccess.AllAccess,
                                                                     false ) )
                    {
                        if( key != null )
                        {
                            var value = new RegExpandString( ValueName, ExpectedValue );
                            if( key.TrySetValue( value ) ) fixedCount++;
                        }
                    }

                    using( WritableRegKey key = WritableRegKey.Open( KeyPath,
                                                                     SystemView.Bit64,
                                                                     WritableRegKey.DesiredAccess.AllAccess,
                                                                     false ) )
                    {
                        if( key != null )
                        {
                            var value = new RegExpandString( ValueName, ExpectedValue );
                            if( key.TrySetValue( value ) ) fixedCount++;
                        }
                    }

                    if( fixedCount == 2 )
                    {
                        using( var db = App.Current.Sdb.OpenDb() )
                        {
                            DbVar.Set( db, "Autofix_NIS|RHC_NISProfileList", true, new ObjectName() );
                        }
                    }
                }
                catch
                {
                    // empty swallowed exception
                }

                return fixedCount == 2;
            }
        }
}
}
