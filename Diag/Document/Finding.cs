/*
 * A report finding holding its title, text, impact, recommendation, notes, effort and status, plus
 * an optional Test that computes the status. Tests whose IsBeforeDisplay is true run from
 * BeforeDisplay, and the rest run from BeforeSerialize. Either way a test runs only while Status
 * is still Information, and its result replaces Status. The static BeforeDisplay walks every
 * Finding the document finds for a display and runs the display-time tests.
 */
using System;
using System.Linq;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Test")]
    public class Finding : Element, IBeforeDisplay, IBeforeSerialize
    {
        #region Fields

        Status _Status;

        #endregion Fields

        #region Enums

        public enum DisplayAsType
        {
            TableOfContent,
            Paragraph,
        }

        #endregion Enums

        #region Properties

        public Paragraph Text { get; set; }

        public Paragraph Impact { get; set; }

        public DisplayAsType DisplayAs { get; set; }

        public bool IsDisplayedIfOk { get; set; }

        public Paragraph Recommendation { get; set; }

        public Paragraph Notes { get; set; }

        public Status Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Unless the command line keeps the default, every assignment is ignored and
                // replaced by the status chosen on the command line. For example, a High override
                // turns Status = Ok into High. A command-line type with no matching case becomes
                // Information.
                if (SymHelpProperties.Current.CmdLine.AllStatusType == Framework.ScGlobal.CmdLineParser.AllStatusTypeDefault)
                {
                    _Status = value;
                }
                else
                {
                    switch (SymHelpProperties.Current.CmdLine.AllStatusType)
                    {
                        case SdRptTbl.StatusType.High: _Status = Status.High; break;
                        case SdRptTbl.StatusType.Medium: _Status = Status.Medium; break;
                        case SdRptTbl.StatusType.Ok: _Status = Status.Ok; break;
                        case SdRptTbl.StatusType.NoData: _Status = Status.NoData; break;
                        default:
                            _Status = Status.Information;
                            break;
                    }
                }
            }
        }

        public LevelOfEffort LevelOfEffort { get; set; }

        public Element Tests { get; set; }

        public Test Test { get; set; }

        public Text Title { get; set; }

        public Finding()
        {
            DisplayAs = DisplayAsType.Paragraph;
        }

        #endregion Properties

        #region Methods

        public void BeforeDisplay()
        {
            // Once any status other than Information is set, later calls do nothing, so a test
            // runs at most once per finding unless its status returns to Information.
            if (Status != Status.Information || Test == null || !Test.IsBeforeDisplay)
            {
                return;
            }
            try
            {
                Status = Test.Execute(this);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.AlvovioAndDb);
                // A failing test is reported and marks the finding NoData, which also stops it
                // from being retried.
                Status = Status.NoData;
            }
        }
        public void BeforeSerialize()
        {
            // This is the mirror of BeforeDisplay: only tests that do not run at display time are
            // executed here.
            if (Status != Status.Information || Test == null || Test.IsBeforeDisplay)
            {
                return;
            }
            try
            {
                Status = Test.Execute(this);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.AlvovioAndDb);
                Status = Status.NoData;
            }
            finally
            {
                // Test is cleared even when Execute throws, so the finding is stored without its
                // test and cannot run it again.
                Test = null;
            }
        }

        public static void BeforeDisplay(SdDoc sdDoc, Display display, Output output)
        {
            // Only findings still at Information are passed on; BeforeDisplay then applies its own
            // test checks.
            foreach (var finding in sdDoc.Find<Finding>(display).Where(f => f.Status == Status.Information).Select(p => p))
            {
                finding.BeforeDisplay();
            }
        }

        #endregion Methods
    }
}
