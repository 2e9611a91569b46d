/*
 * Tests that decide a finding's status. Execute returns the status and may edit the finding, and
 * IsBeforeDisplay tells Finding whether to run the test at display or at serialization. TestSdb
 * runs its Sql against the user database at display time. It maps rows, no rows, or an error to a
 * configured status and title, and attaches the rows as a table unless IsStatusOnly is set.
 */
using System;
using System.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public abstract class Test
    {
        public abstract Status Execute(Finding finding);

        public virtual bool IsBeforeDisplay { get { return false; } }
    }

    [Serializable]
    [System.Windows.Markup.ContentProperty("Sql")]
    public class TestSdb : Test
    {
        #region Properties

        public override bool IsBeforeDisplay { get { return true; } }

        public string Sql { get; set; }

        public Status StatusIfRows { get; set; }

        public Text TitleIfRows { get; set; }

        public Status StatusIfNoRows { get; set; }

        public Text TitleIfNoRows { get; set; }

        public Status StatusIfException { get; set; }

        public Text TitleIfException { get; set; }

        public bool IsStatusOnly { get; set; }

        /// <summary>
        /// By default, rows mean Medium, no rows mean Ok, and errors mean NoData with the title
        /// "NoData_LT", made through the implicit string-to-Text cast.
        /// </summary>
        public TestSdb()
        {
            StatusIfRows = Status.Medium;
            StatusIfNoRows = Status.Ok;
            StatusIfException = Status.NoData;
            TitleIfException = "NoData_LT";
            IsStatusOnly = false;
        }

        #endregion Properties

        #region Methods

        public override Status Execute(Finding finding)
        {
            // A database is opened for each call and disposed once the status is returned.
            using (var db = UserSdb.Current.OpenDb())
            {
                try
                {
                    DataTable dt = Alvovio.Diag.Framework.Sql.ExecuteRows(db, Sql, DbException.Throw.Yes);
                    // One or more rows count as a hit; for example, three rows give StatusIfRows
                    // and a table of those rows.
                    return dt.Rows.Count > 0 ? HasRows(finding, dt) : HasNoRows(finding);
                }
                catch (DbException ex)
                {
                    // Database errors with code -2147467259 are reported to the db only; all other
                    // errors go to both targets.
                    if (ex.ErrorCode != -2147467259)
                    {
                        ex.ReportTo(ReportException.To.AlvovioAndDb, db);

                    }
                    else
                    {
                        ex.ReportTo(ReportException.To.Db, db);

                    }
                    return HasException(finding);
                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.AlvovioAndDb, db);
                    return HasException(finding);
                }
            }
        }

        private Status HasRows(Finding finding, DataTable dt)
        {
            // The finding's title is replaced by TitleIfRows, which is null when not configured.
            finding.Title = TitleIfRows;
            if (!IsStatusOnly) {
                finding.Tests = new Table(dt);
            }
            return StatusIfRows;
        }

        private Status HasNoRows(Finding finding)
        {
            finding.Title = TitleIfNoRows;
            return StatusIfNoRows;
        }

        private Status HasException(Finding finding)
        {
            finding.Title = TitleIfException;
            return StatusIfException;
        }
        #endregion Methods
    }
}
