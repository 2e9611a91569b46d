/*
 * Builds the Windows-specific rows of a service health report. The constructor looks up the OS
 * service record once, and whether it was found, together with IsMSIFeatureInstalled, decides both
 * whether the check is displayed and which tests OnCreate adds. Each test method reads the found
 * service and the settings in ScService, picks a status and turns a localization key into one row
 * through CreateRow, using LtString.Format when the text takes arguments. The group-membership
 * tests read UserGroups rows from Db, filtered by group type, and look for an admin group among
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Reports
{
    /// <summary>
    /// Windows form of the service check; Db, ScService, Tests and CreateRow used below come from
    /// RptService.
    /// </summary>
    class RptServiceWin : RptService
    {
        /// <summary>
        /// Stays null when the lookup fails or throws; the test methods that dereference it are
        /// only reached from the branch of OnCreate where it is not null.
        /// </summary>
        private readonly Service _OsService;

        #region Methods

        public RptServiceWin(Db db, ScService scService)
            : base(db, scService)
        {
            try
            {
                // Any exception here leaves _OsService null, which every later member treats the
                // same as the service not being found.
                _OsService = Service.Lookup(Db, ScService.ServiceName);
            }
            catch
            {
                // Swallow any exceptions - if we can't look up the service we just deal with it.
            }
        }

        protected override void OnCreate()
        {
            if ((null == _OsService) && (false == IsMSIFeatureInstalled))
            {
                // If the service is null and the MSI feature is not installed, do not run any tests.
                // If it is null and the MSI Feature is installed, run a single test to report that the service was not found.
                // If it is not null, run various tests for this service.
            }
            else if (null == _OsService)
            {
                // Only the "not installed" row is added here, because every other test
                // dereferences _OsService.
                Tests.Rows.Add(TestIfInstalled(false));
            }
            else
            {
                Tests.Rows.Add(TestIfInstalled(true));
                Tests.Rows.Add(TestExitCode());
                // Rows are added in a fixed order: installed, exit code, running, startup mode,
                // then the optional account and group rows.
                Tests.Rows.Add(TestIfRunning(_OsService.ServiceStatus));
                Tests.Rows.Add(TestStartupMode());
                // The account row is skipped when its configured status is Ignore; the two
                // AddRange calls below add two rows each when enabled.
                if (ScService.StatusIfLoginUserNotSystemAccount != SdRptTbl.StatusType.Ignore)
                    Tests.Rows.Add(TestIfLoginUserNotSystemAccount());
                if (ScService.TestLoginUserPermissionsIfNotSystemAccount)
                    Tests.Rows.AddRange(TestUserCred());
                if (ScService.TestLoginUserGroupMembershipIfNotSystemAccount)
                    Tests.Rows.AddRange(TestServiceUserAdminGroup());
            }
        }
        #endregion Methods

        #region Properties

        protected override ServiceTbl.ServiceStatus ServiceStatus
        {
            get
            {
                // Reports _Unknown when the service was not found instead of failing.
                return _OsService != null ? _OsService.ServiceStatus : ServiceTbl.ServiceStatus._Unknown;
            }
        }

        protected override string ServiceDisplayName
        {
            get
            {
                return _OsService != null ? _OsService.DisplayName : string.Empty;
            }
        }

        protected override bool WasOsServiceFound
        {
            get
            {
                return _OsService != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this check should be displayed or not.
        /// </summary>
        internal override bool IsDisplayed
        {
            get
            {
                // Hidden in exactly the case where OnCreate adds no rows, so a check with no tests
                // is never shown; in every other case the base class decides.
                if (_OsService == null && IsMSIFeatureInstalled == false)
                {
                    return false;
                }
                else
                {
                    return base.IsDisplayed;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the required MSIfeature is installed
        /// </summary>
        internal bool IsMSIFeatureInstalled
        {
            get
            {
                // A null feature list means no MSI feature is required, so the check counts as
                // installed.
                if (ScService.MSIFeatureList == null)
                {
                    return true;
                }
                // Returns true at the first feature whose state is local; features whose lookup
                // throws are skipped, and an empty list or no local feature gives false. Example:
                // list ["A","B"], where A throws and B is local, gives true.
                foreach (string msi in ScService.MSIFeatureList)
                {
                    try
                    {
                        MsiFeature currentFeature = MsiFeature.Lookup(Db, msi);
                        // InstallState is held as text, so it is compared with the enum member's
                        // name rather than the enum value.
                        if (currentFeature.InstallState.Equals(MsiFeatureInstallState.INSTALLSTATE_LOCAL.ToString())) // if local install state set is found to be true
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        //continue onto next MSI feature name until all names exhausted.
                    }
                }
                return false;
            }
        }

        #endregion Properties

        #region Private Methods

        private Row TestExitCode()
        {
            // The status comes from the configured exit-code mapping, while the text always uses
            // the OK key with the raw exit code, whatever the status.
            SdRptTbl.StatusType testStatus = ScService.InterpretExitCode(_OsService.ExitCode);

            string testResultsLT = LtString.Format("RptServices_ExitCode_OK_LT", _OsService.ExitCode);

            return CreateRow(testStatus, testResultsLT);
        }

        private Row TestStartupMode()
        {
            SdRptTbl.StatusType testStatus = ScService.InterpretStartMode(_OsService.ServiceStartMode);
            string testResultsLT;

            // Pass shows the current mode, NoData uses a plain key, and any other status shows
            // both the current mode and the acceptable modes.
            if (SdRptTbl.StatusType.Pass == testStatus)
            {
                testResultsLT = LtString.Format("RptServices_StartMode_OK_LT", ServiceStartModeLT());
            }
            else if (SdRptTbl.StatusType.NoData == testStatus)
            {
                testResultsLT = "RptServices_StartMode_NoData_LT";
            }
            else
            {
                testResultsLT = LtString.Format("RptServices_StartMode_ERR_LT", ServiceStartModeLT(),
                    ScService.AcceptableStartModes.ToString());
            }

            return CreateRow(testStatus, testResultsLT);
        }

        private string ServiceStartModeLT()
        {
            // Any value outside these six throws ArgumentOutOfRangeException, which is not caught
            // here or in OnCreate.
            switch (_OsService.ServiceStartMode)
            {
                case ServiceTbl.ServiceStartMode._Invalid: return "ServiceStartMode_Invalid_LT";
                case ServiceTbl.ServiceStartMode.BootStart: return "ServiceStartMode_BootStart_LT";
                case ServiceTbl.ServiceStartMode.SystemStart: return "ServiceStartMode_SystemStart_LT";
                case ServiceTbl.ServiceStartMode.AutoStart: return "ServiceStartMode_AutoStart_LT";
                case ServiceTbl.ServiceStartMode.DemandStart: return "ServiceStartMode_DemandStart_LT";
                case ServiceTbl.ServiceStartMode.Disabled: return "ServiceStartMode_Disabled_LT";
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private Row TestIfLoginUserNotSystemAccount()
        {
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.Warning;
            string testResultsLT = string.Empty;

            // An empty logon account gives NoData instead of a guess about the account type.
            if (string.IsNullOrEmpty(_OsService.LogonAs))
            {
                testStatus = SdRptTbl.StatusType.NoData;
                testResultsLT = "NoData_LT";

            }
            else if (!_OsService.LogonAs.ToLower().Contains("localsystem") &&
                !_OsService.LogonAs.ToLower().Contains("networkservice") &&
                !_OsService.LogonAs.ToLower().Contains("localservice"))
            {
                // The match is a case-insensitive substring test, so "NT AUTHORITY\LocalService"
                // or "LocalSystem" lands in the Info branch, while ".\svcuser" gets the configured
                // status.
                testStatus = ScService.StatusIfLoginUserNotSystemAccount;
                testResultsLT = LtString.Format("RptService_NotSystemAccount_LT", _OsService.LogonAs);
            }
            else
            {
                testStatus = SdRptTbl.StatusType.Info;
                testResultsLT = LtString.Format("RptService_NotSystemAccountOK_LT", _OsService.LogonAs);
            }

            return CreateRow(testStatus, testResultsLT);
        }

        private List<Row> TestUserCred()
        {
            // Always two rows: privileges that must be granted, then privileges that must not be
            // granted.
            return new List<Row> { GenPrivOnResults(), GenPrivOffResults() };
        }

        private Row GenPrivOnResults()
        {
            // Starts as Pass and drops to Error as soon as one required privilege is missing for
            // the logon account.
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.Pass;
            string testResultsLT = string.Empty;
            // Both lists start with "\n\t" and every entry is followed by "\n\t", so Trim later
            // strips only the outer separators: "\n\tA\n\tB\n\t" becomes "A\n\tB".
            string goodList = "\n\t";
            string badList = "\n\t";
            try
            {
                foreach (UserPrivs priv in ScService.PrivsOn.Privs)
                {
                    bool userCred = LSAUserRights.CheckUserPrivilege(Db, _OsService.LogonAs, priv.PrivItem.ToString());
                    string privLt = string.Empty;
                    // A privilege with no display name leaves privLt null, which adds an empty
                    // entry to the list.
                    ScLSAUserRights._Privileges.TryGetValue(priv.PrivItem.ToString(), out privLt);
                    if (userCred)
                    {
                        goodList = goodList + privLt;
                        if (!string.IsNullOrEmpty(goodList))
                        {
                            goodList = goodList + "\n\t";
                        }
                    }
                    else
                    {
                        badList = badList + privLt;
                        if (!string.IsNullOrEmpty(badList))
                        {
                            badList = badList + "\n\t";
                        }
                        testStatus = SdRptTbl.StatusType.Error;
                    }
                }
                // The error text lists both the missing privileges and those that were granted.
                testResultsLT = testStatus == SdRptTbl.StatusType.Pass ? LtString.Format("RptService_PrivsOnReq_AllOK_LT", _OsService.LogonAs, goodList.Trim()) : LtString.Format("RptService_PrivsOnReq_ERROR_LT", _OsService.LogonAs, badList.Trim(), goodList.Trim());
            }
            catch (Exception ex)
            {
                // The whole loop shares one try, so a single failing check logs the exception and
                // turns the row into NoData without the lists.
                ex.ReportTo(ReportException.To.Logs, Db);
                testStatus = SdRptTbl.StatusType.NoData;
                testResultsLT = "RptService_PrivsOnReq_Exception_LT";
            }
            return CreateRow(testStatus, testResultsLT);
        }

        /// <summary>
        /// Inverse of GenPrivOnResults: holding any privilege from PrivsOff is an Error, and each
        /// privilege is checked in its own try so one failure does not stop the rest.
        /// </summary>
        private Row GenPrivOffResults()
        {
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.Pass;
            string testResultsLT = string.Empty;
            string goodList = "\n\t";
            string badList = "\n\t";

            foreach (UserPrivs priv in ScService.PrivsOff.Privs)
            {
                try
                {
                    bool userCred = LSAUserRights.CheckUserPrivilege(Db, _OsService.LogonAs, priv.PrivItem.ToString());
                    string privLt = string.Empty;
                    ScLSAUserRights._Privileges.TryGetValue(priv.PrivItem.ToString(), out privLt);
                    // Every privilege checked is appended to goodList, whether or not the account
                    // holds it.
                    goodList = goodList + privLt;
                    if (!string.IsNullOrEmpty(goodList))
                    {
                        goodList = goodList + "\n\t";
                    }
                    if (userCred)
                    {
                        badList = badList + privLt;
                        if (!string.IsNullOrEmpty(badList))
                        {
                            badList = badList + "\n\t";
                        }
                        testStatus = SdRptTbl.StatusType.Error;
                    }
                }
                catch(Exception ex)
                {
                    ex.ReportTo(ReportException.To.Logs, Db);
                    testStatus = SdRptTbl.StatusType.NoData;
                    testResultsLT = "RptService_PrivsOnReq_Exception_LT";
                }
            }
            // Any status other than Pass, whether Error or NoData, uses the error key with the
            // list of privileges the account holds.
            testResultsLT = testStatus != SdRptTbl.StatusType.Pass ? LtString.Format("RptService_PrivsOffReq_ERROR_LT", _OsService.LogonAs, badList.Trim()) : LtString.Format("RptService_PrivsOffReq_AllOK_LT", _OsService.LogonAs, goodList.Trim());
            return CreateRow(testStatus, testResultsLT);
        }

        private List<Row> TestServiceUserAdminGroup()
        {
            List<Row> newRows = new List<Row>();

            // A user domain that contains the computer name, compared case-insensitively, is taken
            // to mean the machine is not in a domain, so that row passes without a domain lookup.
            if (!Environment.GetEnvironmentVariable("UserDomain").ToLower().Contains(Environment.GetEnvironmentVariable("ComputerName").ToLower()))
            {
                newRows.Add(GenDomainGroupTest());
            }
            else
            {
                newRows.Add(CreateRow(SdRptTbl.StatusType.Pass, "RptService_NotInDomain_LT"));
            }
            // The local group row is added in both cases, so the method always returns two rows.
            newRows.Add(GenLocalAdminGroupTest());
            return newRows;
        }
        /// <summary>
        /// Generates a groupTest test on the Domain groups 
        /// </summary>
        private Row GenDomainGroupTest()
        {
            bool adminFound = false;
            string testResultsLT = string.Empty;
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.Pass;
            SqlWhere where = new SqlWhere();
            where.And<string>(UserGroupsTbl.GroupType_LTHD, SqlWhere.Operator.Equal, "Domain_LT");
            // Reads only the rows whose group type is Domain_LT.
            List<UserGroups> domainUserGroup = new List<UserGroups>(TableRow<UserGroups, UserGroupsTbl>.LookupList(Db, where));
            string groupsList = "\n\t";
            string adminName = string.Empty;
            // Blank group names are skipped; any name containing "admin" in any case counts, and
            // if several match, the last one becomes adminName.
            foreach (UserGroups currentGroup in domainUserGroup)
            {
                if (!string.IsNullOrEmpty(currentGroup.GroupName)) // if not empty
                {
                    if (currentGroup.GroupName.ToLower().Contains("admin".ToLower()))
                    {
                        adminFound = true;
                        adminName = currentGroup.GroupName;
                    }
                    if (!string.IsNullOrEmpty(groupsList))
                    {
                        groupsList = groupsList + currentGroup.GroupName + "\n\t";
                    }
                    else
                    {
                        groupsList = groupsList + currentGroup.GroupName + "\n\t";
                    }
                }
            }
            // With no admin group, including when no domain groups were read at all, the row is an
            // Error that lists the groups found.
            if (false == adminFound)
            {
                testStatus = SdRptTbl.StatusType.Error;
                // groupsList is passed untrimmed, so it keeps its leading and trailing separators.
                testResultsLT = LtString.Format("RptService_DomainGroup_ERRFMT_LT", _OsService.LogonAs, groupsList);

            }
            else
            {
                testResultsLT = LtString.Format("RptService_DomainGroup_OKFMT_LT", _OsService.LogonAs, adminName, groupsList);
            }
            return CreateRow(testStatus, testResultsLT);
        }

        /// <summary>
        /// Generates a test on the Local Machine Admin group
        /// </summary>
        private Row GenLocalAdminGroupTest()
        {
            bool adminFound = false;
            bool groupFound = false;
            string testResultsLT = string.Empty;
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.Pass;
            SqlWhere where = new SqlWhere();
            where.And<string>(UserGroupsTbl.GroupType_LTHD, SqlWhere.Operator.Equal, "Local_LT");
            // Reads only the rows whose group type is Local_LT.
            List<UserGroups> domainUserGroup = new List<UserGroups>(TableRow<UserGroups, UserGroupsTbl>.LookupList(Db, where));
            string groupsList = "\n\t";
            string adminName = string.Empty;
            foreach (UserGroups currentGroup in domainUserGroup)
            {
                if (!string.IsNullOrEmpty(currentGroup.GroupName)) // if not empty
                {
                    if (currentGroup.GroupName.ToLower().Contains("admin".ToLower()))
                    {
                        adminFound = true;
                        adminName = currentGroup.GroupName;
                    }
                    if (!string.IsNullOrEmpty(groupsList))
                    {
                        groupsList = groupsList + currentGroup.GroupName + "\n\t";
                    }
                    else
                    {
                        groupsList = groupsList + currentGroup.GroupName + "\n\t";
                    }
                }
                // Set for every row read, blank names included, so it only tells whether any local
                // group data exists.
                groupFound = true;
            }
            // Three outcomes: groups without an admin group give Error, an admin group gives Pass,
            // and no local group rows at all give Info.
            if (!adminFound && groupFound)
            {
                testStatus = SdRptTbl.StatusType.Error;
                testResultsLT = LtString.Format("RptService_LocalGroup_ERRFMT_LT", _OsService.LogonAs, groupsList);

            }else if(groupFound)
            {
                testResultsLT = LtString.Format("RptService_LocalGroup_OKFMT_LT", _OsService.LogonAs, adminName, groupsList);
            }
            else
            {
                testStatus = SdRptTbl.StatusType.Info;
                testResultsLT = "RptService_NoLocalGroupInfo_LT";
            }
            return CreateRow(testStatus, testResultsLT);
        }
        #endregion
    }
} 
