#define USE_UI3

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;
using Win = Alvovio.Diag.Framework.Win;

#if USE_UI3

using Alvovio.Diag.Ui.Net3.ThreatReport;

#endif

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
    internal class RegistryLPTabVM : UserControlViewModel<RegistryLPTab>
    {
        private const string WinLogon = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string SoftClasses = @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\";

        public System.Windows.Input.ICommand CopyCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    CopyReportToClipboard();
                });
            }
        }

        private List<RegistryTestRow> _RegistryTests = new List<RegistryTestRow>();
        public List<RegistryTestRow> RegistryTests
        {
            get { return _RegistryTests; }
        }

        public RegistryLPTabVM (RegistryLPTab tab) : base(tab)
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    CheckRegValue(db, "ShellApplication_LT", WinLogon, "Shell", "explorer.exe");
                    CheckRegValue(db, "LogonApplication_LT", WinLogon, "userinit", GetUserInitPath(db));
                    CheckRegValue(db, LtString.Format("XFileTypeRegistration_LT", "EXE"), @"HKEY_CLASSES_ROOT\.exe", "(Default)", "exefile", true);
                    CheckRegValue(db, LtString.Format("XFileAssociation_LT", "BAT"), @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\batfile\shell\open\command", "(Default)", @"""%1"" %*", true);
                    CheckRegValue(db, LtString.Format("XFileAssociation_LT", "COM"), @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\comfile\shell\open\command", "(Default)", @"""%1"" %*", true);
                    CheckRegValue(db, LtString.Format("XFileAssociation_LT", "EXE"), @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\exefile\shell\open\command", "(Default)", @"""%1"" %*", true);
                    CheckRegValue(db, LtString.Format("XFileAssociation_LT", "REG"), @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\regfile\shell\open\command", "(Default)", @"regedit.exe ""%1""", true);
                    CheckRegValue(db, LtString.Format("XFileAssociation_LT", "SCR"), @"HKEY_LOCAL_MACHINE\SOFTWARE\CLASSES\scrfile\shell\open\command", "(Default)", @"""%1"" /S", true);
                }
            }
            catch
            {
            }
        }
        private string GetUserInitPath(Db db)
        {
            try
            {
                string sysDirXStr = WinFolder.Lookup(db).System;
                return Path.Combine(sysDirXStr, "userinit.exe");
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
        private void CheckRegValue(Db db, string item_name, string key_path, string value_name, string expected_value, bool check_date = false)
        {
            string reg_path = Alvovio.Diag.Framework.Win.RegPath.Combine(key_path, value_name);

            StRegKey key = StRegKey.LookupByPath(db, key_path);
            bool key_found = StRegKey.IsPresent(key);
            StRegValue value = null;
            bool value_found = false;
            if (key_found)
            {
                value = key.GetValue(value_name);
                value_found = value.IsPresent();
            }
            RegistryTest registry_test = new RegistryTest
            {
                ItemName = item_name, 
                Path = reg_path, 
                Status = StatusType.Okay
            };
            RegistryTestList registry_test_list = new RegistryTestList
            {
                Item = registry_test
            };

            registry_test.Status = StatusType.Okay;

            if (value_found)
            {
                if (value.Error == Win.WinError.Success)
                {
                    string sval = value.Value.TrimEnd(',').ToLower();

                    registry_test.Value = sval;
                    if (!sval.Equals(expected_value.ToLower(), StringComparison.OrdinalIgnoreCase))
                    {
                        registry_test.Status = StatusType.Error;
                    }
                }
                else
                {
                    registry_test.Status = StatusType.Inconclusive;
                    registry_test_list.AddTest(StatusType.Inconclusive, LtString.Format("RegValueCollectingError_LT", value.Error, reg_path));
                }
            }
            else
            {
                registry_test.Status = StatusType.Inconclusive;
                registry_test_list.AddTest(StatusType.Inconclusive, LtString.Format("RegValueNotCollected_LT", reg_path));
            }

            registry_test_list.AddTest(registry_test.Status, LtString.Format("RegExpectedValue_LT", expected_value));

            if (check_date && key_found)
            {
                int days_old = (int)Math.Abs((DateTime.Now - key.LastModifiedTime).TotalDays);
                bool passed = days_old < 10;
                if (passed && registry_test.Status < StatusType.Warning)
                {
                    registry_test.Status = StatusType.Warning;
                }
                registry_test_list.AddTest(passed ? StatusType.Warning : StatusType.Okay, LtString.Format("RegValueLastModified_LT", days_old));
            }

            if (registry_test.Status != StatusType.Okay)
            {
                registry_test.IsExpanded = true;
            }

            RegistryTests.Add(registry_test);
            RegistryTests.Add(registry_test_list);
        }

        private void CopyReportToClipboard()
        {
            using (DbLang ldb = App.Current.OpenDbLang(TranslationContext.Threat))
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(LtString.Format("{1}\t{2}\t{3}\t{4}", "Item_LT", "Status_LT", "Value_LT", "RegistryPath_LT").Translate(ldb));

                foreach (RegistryTestRow row in RegistryTests)
                {
                    RegistryTest test = row as RegistryTest;

                    if (test != null)
                    {
                        sb.AppendLine(test.ItemName.Translate(ldb) + "\t" + test.StatusText.Translate(ldb) + "\t" + test.Value + "\t" + test.Path);
                    }
                    else
                    {
                        RegistryTestList test_list = row as RegistryTestList;
                        if (test_list != null)
                        {
                            foreach (RegistryTestList.InfoItem info in test_list.Info)
                            {
                                sb.AppendLine("\t" + info.Text.Translate(ldb));
                            }
                        }
                    }
                }
                SdClipboard.SetText(sb.ToString());
            }
        }

        public abstract class RegistryTestRow : NotifyPropertyChanged
        {
            public abstract bool IsPrimaryRow
            {
                get;
            }
        }

        private class RegistryTest : RegistryTestRow
        {
            public override bool IsPrimaryRow
            {
                get
                {
                    return true;
                }
            }

            private bool _IsExpanded;
            public bool IsExpanded
            {
                get { return _IsExpanded; }
                set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); }
            }

            public string ItemName
            {
                get;
                set;
            }
            public StatusType Status
            {
                get;
                set;
            }
            public string StatusText
            {
                get
                {
                    switch (Status)
                    {
                        case StatusType.Error:
                            return "RequiresAttention_LT";
                        case StatusType.Warning:
                            return "Warning_LT";
                        case StatusType.Okay:
                            return "Ok_LT";
                        default:
                            return "Unknown_LT";
                    }
                }
            }
            public string Value
            {
                get;
                set;
            }
            public string Path
            {
                get;
                set;
            }
            public RegistryTest()
            {
            }
        }
        private class RegistryTestList : RegistryTestRow
        {
            public RegistryTest Item
            {
                get;
                set;
            }

            public override bool IsPrimaryRow
            {
                get
                {
                    return false;
                }
            }

            private List<InfoItem> _Info = new List<InfoItem>();
            public List<InfoItem> Info
            {
                get { return _Info; }
            }

            public void AddTest(StatusType status, string text)
            {
                Info.Add(new InfoItem
                {
                    Status = status,
                    Text = text
                });
            }

            public class InfoItem
            {
                public StatusType Status
                {
                    get;
                    set;
                }
                public string Text
                {
                    get;
                    set;
                }
                public InfoItem()
                {
                }
            }
        }
    }
}
