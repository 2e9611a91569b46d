/*
 * Reports whether the Windows firewall is on, which profile is active, whether the product's own
 * firewall feature is installed, and whether each configured exclusion exists as a firewall entry
 * with the expected executable and scope. Run looks up the system record and calls the status,
 * profile and feature checks. Those checks set _FirewallEnabled and _SEPFirewallInstalled. Only
 * then does it run the exclusion check, which reads both flags to decide how severely a failed
 * test is graded. SEP setups, and BE setups on the two listed server OS types, are read through
 * WindowsFirewall1 and its authorized application list; other setups are read through
 * WindowsFirewall2 and its rule list. Every finding is added as a single-column test carrying a
 * status and a text key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework.WinApi.WindowsFirewall;
using Alvovio.Help;
using NetFwProfileType = Alvovio.Diag.Framework.WinApi.WindowsFirewall.NetFwProfileType;
using NetFwScope = Alvovio.Diag.Framework.WinApi.WindowsFirewall.NetFwScope;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// ContentProperty lets XAML markup list exclusion entries directly as children of this
    /// reporter, and they are added into the Exclusions list. That is why the list is created in
    /// the constructor and has no public setter.
    /// </summary>
    [ContentProperty("Exclusions")]
    public class RptFirewallExclusions : ParameterizedReporter

    {
        /// <summary>
        /// Possible exclusion code base setups.
        /// </summary>
        public enum ExclusionInstallType
        {
            /// <summary>
            /// Exclusions for Alvovio Endpoint Protection.
            /// </summary>
            SEP = 0,

            /// <summary>
            /// Exclusions for Backup Exec.
            /// </summary>
            BE = 1,
        }

        /// <summary>
        /// Product installation to check.
        /// </summary>
        public ExclusionInstallType ExclusionType { get; set; }

        /// <summary>
        /// Process of executables to check within the firewall.
        /// </summary>
        public List<SyvenorFirewallExclusion> Exclusions { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public RptFirewallExclusions()
            : base()
        {
            // The list must exist before markup or callers add to it, since it can't be replaced
            // from outside. With no entries, the exclusion checks add no per-exclusion tests. SEP
            // is the setup used when none is given.
            Exclusions = new List<SyvenorFirewallExclusion>();
            ExclusionType = ExclusionInstallType.SEP;
        }
        /// <summary>
        /// Default record until Run replaces it with the one looked up from the database.
        /// FirewallProfile and ServiceException read its OsType, so they must run after that
        /// lookup.
        /// </summary>
        SdSystem sys = new SdSystem();

        protected sealed override string ReportName { get { return "RptFirewallExclusions"; } }

        /// <summary>
        /// Set by FirewallStatus and SEPFirewallInstalled during Run and read by both exclusion
        /// checks. Both start false and stay false when their check finds nothing or throws.
        /// </summary>
        private bool _FirewallEnabled = false;
        private bool _SEPFirewallInstalled = false;

        public override string TitleForReporting
        {
            get { return "Check firewall exclusions"; }
        }


        public override string Title
        {
            get
            {
                // The first RptTitle whose Status equals the report's current status supplies the
                // title. With no match, or an empty list, the base title is used.
                foreach (RptTitle rptTitle in RptTitleList)
                {
                    if (this.Status == rptTitle.Status)
                    {
                        return rptTitle.Title;
                    }
                }

                return base.Title;
            }
        }

        public override SdCmdTbl.Status Run()
        {
            // Must happen before the checks below, because FirewallProfile and ServiceException
            // branch on this record's OsType.
            sys = DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir);

            // Order matters here: FirewallStatus and SEPFirewallInstalled set the flags that
            // ServiceException reads to grade failed tests.
            FirewallStatus();
			FirewallProfile();
            SEPFirewallInstalled();

            // Check for common problems and get recommendations.
            ServiceException();

            return SdCmdTbl.Status.Complete;
        }

        private void FirewallStatus()
        {

            // If the lookup returns null or reading the current profile throws, the catch reports
            // the firewall as disabled and _FirewallEnabled stays false.
            var fwh = WindowsFirewall1.Lookup(Db);
            string testtext = "FirewallStatus";
            try
            {
                bool enabled = fwh.GetCurrentProfile().FirewallEnabled;

                if (enabled)
                {
                    // The Gathered status is used whether the firewall is on or off; only the text
                    // key and the _FirewallEnabled flag differ.
                    AddTest(new RptTestSingleCol(testtext, SdRptTbl.StatusType.Gathered, "PelnoFen_RptFirewallExclusions_FirewallStatus_Enabled_LT"));
                    _FirewallEnabled = true;
                }

                else
                    AddTest(new RptTestSingleCol(testtext, SdRptTbl.StatusType.Gathered, "PelnoFen_RptFirewallExclusions_FirewallStatus_Disabled_LT"));
            }

            catch (Exception)
            {
                AddTest(new RptTestSingleCol(testtext, SdRptTbl.StatusType.Gathered, "PelnoFen_RptFirewallExclusions_FirewallStatus_Disabled_LT"));
            }
        }

		private void FirewallProfile()
		{
			// Stays the Unknown key when the first API reports a profile type other than Domain,
			// Standard or Current.
			string testResultText = "PelnoFen_RptFirewallExclusions_FirewallProfile_Unknown_LT";

			// SEP setups, and BE setups on the WinSrv2008 or WinSrv2012 OS types, use the first
			// firewall API. Other setups use the second, which can report several current
			// profiles. ServiceException makes the same choice, so the profile shown matches the
			// firewall whose exclusions are checked; the two conditions must be kept identical.
			if (ExclusionType == ExclusionInstallType.SEP || (ExclusionType == ExclusionInstallType.BE && (sys.OsType == SdOs.OsType.WinSrv2008 || sys.OsType == SdOs.OsType.WinSrv2012)))
			{
				var fwh = WindowsFirewall1.Lookup(Db);
                if (fwh == null)
                {
                    AddTest(new RptTestSingleCol("FirewallProfile", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                    return;
                }
                try
                {
                    switch (fwh.GetCurrentProfile().Type)
                    {
                        case NetFwProfileType.Domain:
                            testResultText = "PelnoFen_RptFirewallExclusions_FirewallProfile_Domain_LT";
                            break;

                        case NetFwProfileType.Standard:
                            testResultText = "PelnoFen_RptFirewallExclusions_FirewallProfile_Standard_LT";
                            break;

                        case NetFwProfileType.Current:
                            testResultText = "PelnoFen_RptFirewallExclusions_FirewallProfile_Current_LT";
                            break;
                    }

                    AddTest(new RptTestSingleCol("FirewallProfile", SdRptTbl.StatusType.Gathered, testResultText));
			    }

                catch (Exception)
                {
                    // A failure here marks the whole run as an error but adds no profile test.
                    RunStatus = SdCmdTbl.Status.Error;
                }
			}
			else
			{
                var fwh = WindowsFirewall2.Lookup(Db);
                List<Fw2Profile> profiles = null;

                if (fwh != null)
                    profiles = fwh.GetCurrentProfiles();

                // Null covers both a missing firewall record and a record that returned no profile
                // list; either way a NotCollected warning is added and no profile names are
                // reported.
                if (profiles == null)
                {
                    AddTest(new RptTestSingleCol("CurrentProfiles", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                    return;
                }

                string profiletext = string.Empty;

                // Joins the profile type names with the And key between them and no separator
                // after the last. For example, profiles of types Domain and Standard give "Domain
                // PelnoFen_RptFirewallExclusions_And_LT Standard". An empty list gives an empty
                // string.
                for (int i = 0; i < profiles.Count; i++)
                {
                    profiletext += profiles[i].ProfileType.ToString();
                    
                    if (i != profiles.Count-1)
                    {
                        profiletext += " PelnoFen_RptFirewallExclusions_And_LT ";
                    }

                }

                AddTest(new RptTestSingleCol("CurrentProfiles", SdRptTbl.StatusType.Gathered, LtString.Format("PelnoFen_RptFirewallExclusions_Fw2ServiceException_ProfilesFound_LT", profiletext)));
			}
		}

        private void SEPFirewallInstalled()
        {
            string strfeature = "firewall";
            MsiFeature mf = new MsiFeature();

            // get firewall status
            try
            {
                mf = MsiFeature.Lookup(Db, strfeature);

                // Only an InstallStateI of 1 counts as installed. Any other value adds no test and
                // leaves the flag false, while an exception adds a Gathered test saying the
                // feature is absent.
                if (mf.InstallStateI == 1)
                {
                    _SEPFirewallInstalled = true;
                    AddTest(new RptTestSingleCol("SEPFirewallInstalled", SdRptTbl.StatusType.FyiPositive, "PelnoFen_RptFirewallExclusions_SEPFirewallInstalled_True_LT")); 
                }
            }

            catch
            {
                _SEPFirewallInstalled = false;
                AddTest(new RptTestSingleCol("SEPFirewallInstalled", SdRptTbl.StatusType.Gathered, "PelnoFen_RptFirewallExclusions_SEPFirewallInstalled_False_LT"));
            }
        }

        /// <summary>
        /// The NET_FW_PROFILE_TYPE2 bits of a second-API profile value: a single profile is named
        /// (Domain is 0), a set of profiles keeps its bits.
        /// </summary>
        private static int ProfileBits(NetFwProfileType type)
        {
            // Without this mapping, a Domain value of 0 would AND to 0 with any mask, so a rule
            // could never count as active while the domain profile is current. Values other than
            // Domain and Standard are returned as their own bits.
            if (type == NetFwProfileType.Domain)
                return (int)NetFwProfileType2.Domain;
            if (type == NetFwProfileType.Standard)
                return (int)NetFwProfileType2.Private;
            return (int)type;
        }

        private void ServiceException()
        {
            // Same choice of API as FirewallProfile, so the exclusions are checked against the
            // firewall whose profile was reported.
            if (ExclusionType == ExclusionInstallType.SEP || (ExclusionType == ExclusionInstallType.BE && (sys.OsType == SdOs.OsType.WinSrv2008 || sys.OsType == SdOs.OsType.WinSrv2012)))
			{
				Fw1ServiceException();
            }
            else
			{
				Fw2ServiceException();
			}
        }

        /// <summary>
        /// For each configured exclusion, add tests to report.
        /// </summary>
        public void Fw1ServiceException()
        {
            SdRptTbl.StatusType status = SdRptTbl.StatusType.FyiPositive;
            string testText = string.Empty;
            string errorMessage = string.Empty;
            // lastSection names the step reached inside the loop, and testText keeps the last text
            // built. If the loop throws, both are copied into the logged error.
            string lastSection = string.Empty;
            WindowsFirewall1 firewall1 = null;

            // A throwing lookup and a null result both add the same NotCollected warning and end
            // the check before any exclusion is tested.
            try
            {
                firewall1 = WindowsFirewall1.Lookup(Db);
            }
            catch (Exception)
            {
                AddTest(new RptTestSingleCol("WindowsFirewall1NotFound", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                return;
            }

            if (firewall1 == null)
            {
                AddTest(new RptTestSingleCol("WindowsFirewall1NotFound", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                return;
            }

            Fw1Profile profile = firewall1.GetCurrentProfile();

            // A missing current profile ends the check silently, with no warning test.
            if (profile == null)
            {
                return;
            }

            // Read once and reused for every configured exclusion.
            List<Fw1AuthorizedApp> authorizedApps = profile.GetAuthorizedApplications();

            if (authorizedApps == null)
            {
                AddTest(new RptTestSingleCol("WindowsFirewall1AuthAppsNotFound", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT")); 
                return;
            }

            // setup status if test fails
            SdRptTbl.StatusType failedStatus = SdRptTbl.StatusType.FyiNegative;

            // failedStatus grades every failed test below, and it is only severe when the Windows
            // firewall is on and the product firewall is absent. In that case, OS major version 5
            // gives Error, and 6 or later, or any other version, gives FyiNegative. For example,
            // an enabled firewall with the feature absent on version 5.2 gives Error, while a
            // disabled firewall gives Gathered whatever the version.
            if (this._FirewallEnabled && !this._SEPFirewallInstalled)
            {
                var sys = DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir);

                if (sys.Version.Major == 5)
                {
                    failedStatus = SdRptTbl.StatusType.Error;
                }

                else if (sys.Version.Major >= 6)
                {
                    failedStatus = SdRptTbl.StatusType.FyiNegative;
                }
            }

            else
                failedStatus = SdRptTbl.StatusType.Gathered;

            try
            {
                lastSection = "do loop: servicesToCheck";
                // Each exclusion is matched by exact, case-sensitive name against every authorized
                // application. Each match adds three tests (enabled, executable path, scope), so
                // duplicate names in the firewall list add one set of tests per match.
                foreach (SyvenorFirewallExclusion exception in Exclusions)
                {
                    bool nameFound = false;

                    lastSection = "do loop: authorizedApps";
                    foreach (Fw1AuthorizedApp authorizedApp in authorizedApps)
                    {
                        if (exception.Name.Equals(authorizedApp.Name))
                        {
                            nameFound = true;

                            lastSection = "Fw1AuthorizedApp: Check by serviceName";

                            if (!authorizedApp.Enabled)
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Disabled_LT", exception.Name);
                                status = failedStatus;
                            }
                            else
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Enabled_LT", exception.Name);
                                status = SdRptTbl.StatusType.FyiPositive;
                            }

                            // When the product firewall is installed, this and every later test
                            // status in the loop is forced to Gathered, whatever the result.
                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));

                            lastSection = "Fw1AuthorizedApp: Check by service path";

                            // Passes when the firewall's image path ends with the configured
                            // process, ignoring case; for example C:\Tools\agent.exe ends with
                            // AGENT.EXE.
                            if (!authorizedApp.ProcessImageFileName.EndsWith(exception.Process, StringComparison.OrdinalIgnoreCase))
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Mismatch_LT", authorizedApp.ProcessImageFileName, exception.Process);
                                status = failedStatus;
                            }
                            else
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Match_LT", authorizedApp.ProcessImageFileName, exception.Process);
                                status = SdRptTbl.StatusType.FyiPositive;
                            }

                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));

                            lastSection = "Fw1AuthorizedApp: Check by service scope";

                            // Scope All passes, while Intranet and Subnet are graded with
                            // failedStatus.
                            switch (authorizedApp.Scope)
                            {
                                case NetFwScope.All:
                                    testText = "PelnoFen_RptFirewallExclusions_ServiceException_CorrectScope_LT: " + exception.Name;
                                    status = SdRptTbl.StatusType.FyiPositive;
                                    break;

                                case NetFwScope.Intranet:
                                case NetFwScope.Subnet:
                                    testText = "PelnoFen_RptFirewallExclusions_ServiceException_IncorrectScope_LT: " + exception.Name;
                                    status = failedStatus;
                                    break;
                            }

                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));
                        }

                        lastSection = "do loop: authorizedApps1";
                    }

                    lastSection = "do loop: Exception not present";

                    // An exclusion with no same-named application adds a single ExceptionNotFound
                    // test graded by failedStatus, or Gathered when the product firewall is
                    // installed.
                    if (!nameFound)
                    {
                        testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_ExceptionNotFound_LT", exception.Name);
                        status = failedStatus;
                        if (_SEPFirewallInstalled)
                        {
                            status = SdRptTbl.StatusType.Gathered;
                        }

                        AddTest(new RptTestSingleCol("ServiceException", status, testText));
                    }

                    lastSection = "do loop: authorizedApps1";
                }

            }
            catch (Exception e)
            {
                // Tests added before the exception stay in the report. The error is reported, the
                // message records the last section and text reached, and the run status becomes
                // Error.
                e.ReportToAlvovio();
                string eMessage = e.Message + "\n" + e.Source + "\n" + e.StackTrace;
                errorMessage = "Error: ServiceException handled an exception: " + eMessage + Environment.NewLine + "lastSection: " + lastSection + Environment.NewLine + "testText: " + testText;
                RunStatus = SdCmdTbl.Status.Error;
            }

            // errorMessage is set only by the catch above, so the command log entry is written
            // only when the loop threw.
            if (errorMessage != string.Empty)
            {
                // log formatted error to cmdlog
                Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.TestError, "ServiceException: " + errorMessage));
            }
        }

        public void Fw2ServiceException()
        {
            SdRptTbl.StatusType status = SdRptTbl.StatusType.FyiPositive;
            string testText = string.Empty;
            string errorMessage = string.Empty;
            string lastSection = string.Empty;
            WindowsFirewall2 firewall2 = null;

            try
            {
                // Same early exits as the first API: a throwing or null lookup, or a null profile
                // list, adds a NotCollected warning and ends the check.
                firewall2 = WindowsFirewall2.Lookup(Db);
            }
            catch (Exception)
            {
                AddTest(new RptTestSingleCol("WindowsFirewall2NotFound", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                return;
            }

            if (firewall2 == null)
            {
                AddTest(new RptTestSingleCol("WindowsFirewall2NotFound", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                return;
            }

            List<Fw2Profile> currentProfiles = firewall2.GetCurrentProfiles();

            if (currentProfiles == null)
            {
                AddTest(new RptTestSingleCol("CurrentProfiles", SdRptTbl.StatusType.Warning, "PelnoFen_RptFirewallExclusions_FirewallStatus_NotCollected_LT"));
                return;
            }

            // setup status if test fails
            SdRptTbl.StatusType failedStatus = SdRptTbl.StatusType.FyiNegative;

            if (this._FirewallEnabled && !this._SEPFirewallInstalled)
            {
                var sys = DbVarClass<SdSystem>.Lookup(Db, App.Current.ExecutionDir);

                if (sys.Version.Major == 5)
                {
                    failedStatus = SdRptTbl.StatusType.Error;
                }

                else if (sys.Version.Major >= 6)
                {
                    failedStatus = SdRptTbl.StatusType.FyiNegative;
                }
            }

            else
                failedStatus = SdRptTbl.StatusType.Gathered;

            try
            {
                lastSection = "do loop: servicesToCheck (Fw2)";
                foreach (SyvenorFirewallExclusion exception in Exclusions)
                {
                    bool nameFound = false;

                    lastSection = "do loop: rules (Fw2)";

                    // The rule list is fetched again for each exclusion, and rules are matched by
                    // exact, case-sensitive name. Each matching rule adds four tests: active,
                    // enabled, path and scope.
                    foreach (Fw2Rule rule in firewall2.GetRules())
                    {
                        if (exception.Name.Equals(rule.Name))
                        {
                            bool isActive = false;
                            // A rule counts as active when it applies to all profiles. Otherwise
                            // every current profile must be one of the rule's profile bits.
                            if (rule.Profiles == NetFwProfileType.All)
                            {
                                isActive = true;

                            }
                            else
                            {
                                isActive = true;
                                // With an empty currentProfiles list the loop never runs and the
                                // rule counts as active. For example, a rule whose bits cover only
                                // Domain is inactive while Domain and Standard are current,
                                // because ProfileBits maps Standard to the Private bit, which the
                                // rule lacks.
                                foreach (Fw2Profile p in currentProfiles)
                                {
                                    if ((ProfileBits(rule.Profiles) & ProfileBits(p.ProfileType)) == 0)
                                    {
                                        isActive = false;
                                    }
                                }
                            }

                            // The active test is graded by failedStatus but, unlike the tests
                            // after it, is not forced to Gathered when the product firewall is
                            // installed.
                            if (isActive)
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Active_LT", exception.Name);
                                status = SdRptTbl.StatusType.FyiPositive;
                            }
                            else
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_NotActive_LT", exception.Name);
                                status = failedStatus;
                            }
                            AddTest(new RptTestSingleCol("ServiceException", status, testText));

                            nameFound = true;

                            lastSection = "Fw2: Check by service name";

                            if (!rule.Enabled)
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Disabled_LT", exception.Name);
                                status = failedStatus;
                            }
                            else
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Enabled_LT", exception.Name);
                                status = SdRptTbl.StatusType.FyiPositive;
                            }

                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));

                            lastSection = "Fw2: Check by service path";

                            // Same case-insensitive suffix test as the first API, applied to the
                            // rule's application name.
                            if (!rule.ApplicationName.EndsWith(exception.Process, StringComparison.OrdinalIgnoreCase))
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Mismatch_LT", rule.ApplicationName, exception.Process);
                                status = failedStatus;
                            }
                            else
                            {
                                testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_Match_LT", rule.ApplicationName, exception.Process);
                                status = SdRptTbl.StatusType.FyiPositive;
                            }

                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));

                            lastSection = "Fw1AuthorizedApp: Check by service scope";

                            // Only a remote address list of exactly one "*" entry passes; an empty
                            // list, or any specific addresses, are graded with failedStatus.
                            if (rule.RemoteAddresses.Length == 1 && rule.RemoteAddresses[0].Equals("*"))
                            {
                                testText = "PelnoFen_RptFirewallExclusions_ServiceException_CorrectScope_LT: " + exception.Name;
                                status = SdRptTbl.StatusType.FyiPositive;
                            }
                            else
                            {
                                testText = "PelnoFen_RptFirewallExclusions_ServiceException_IncorrectScope_LT: " + exception.Name;
                                status = failedStatus;
                            }

                            if (this._SEPFirewallInstalled)
                            {
                                status = SdRptTbl.StatusType.Gathered;
                            }

                            AddTest(new RptTestSingleCol("ServiceException", status, testText));
                        }

                        lastSection = "do loop: authorizedApps1";
                    }

                    lastSection = "do loop: Exception not present";

                    if (!nameFound)
                    {
                        testText = LtString.Format("PelnoFen_RptFirewallExclusions_ServiceException_ExceptionNotFound_LT", exception.Name);
                        status = failedStatus;

                        if (_SEPFirewallInstalled)
                        {
                            status = SdRptTbl.StatusType.Gathered;
                        }

                        AddTest(new RptTestSingleCol("ServiceException", status, testText));
                    }

                    lastSection = "do loop: authorizedApps1";
                }
            }
            catch (Exception e)
            {
                // Handled as in the first API, except that a failure here lowers the run status
                // only to Warning.
                e.ReportToAlvovio();
                string eMessage = e.Message + "\n" + e.Source + "\n" + e.StackTrace;
                errorMessage = "Error: ServiceException handled an exception: " + eMessage + Environment.NewLine + "lastSection: " + lastSection + Environment.NewLine + "testText: " + testText;
                RunStatus = SdCmdTbl.Status.Warning;
            }

            if (errorMessage != string.Empty)
            {
                // log formatted error to cmdlog
                Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.TestError, "ServiceException: " + errorMessage));
            }
        }
    }
}
