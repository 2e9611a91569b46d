/*
 * Defines report findings loaded from XAML and runs them against a Db. PsFindingList compiles its
 * insert strings into one map, gives it to each PsFinding, runs the findings one by one, and logs
 * one command-log entry per finding, typed by its status and severity. A finding layers its own
 * insert strings over the list's. It then runs its Action, or its DisplayPsFinding when there is
 * no Action, and stores the resulting status. PsSqlAction expands the insert strings into its
 * query and counts any returned row as a problem.
 */
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Help;
using SymPsDoc = Alvovio.Diag.Framework.PsDoc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework.PS
{
    // The document model's types, not the framework's Table or the WPF Paragraph.
    using Table = Alvovio.Diag.Framework.PsDoc.Table;
    using Paragraph = Alvovio.Diag.Framework.PsDoc.Paragraph;
    /// <summary>APIs for Support Pro project. <seealso cref="PsFindingAction"/>, <seealso cref="DisplayPsFinding"/></summary>
    /// <seealso cref="PsFindingList"/>
    [ContentProperty("Action")]
    public class PsFinding
    {
        #region public

        public Alvovio.Diag.Framework.PsDoc.Display Display
        {
            get { return _Display; }
            set {  _Display = value; }
        }
        public string OverviewTitle { get; set; }
        public string SectionTitle { get; set; }

        /// <summary>Outcome of a finding.</summary>
        public enum StatusType 
        {
            /// <summary>A problem was identified, or the finding could not be run.</summary>
            Failed, 
            /// <summary>Prerequisite data was missing.</summary>
            NoData, 
            /// <summary>No problem was identified.</summary>
            Ok };

        public enum Rating { Low, Medium, High };
        public Rating Severity { get; set; }
        public Rating Effort { get; set; }
        public string Category { get; set; }

        public SymPsDoc.Paragraph Finding { get; set; }
        public SymPsDoc.Paragraph Impact { get; set; }
        public SymPsDoc.Paragraph Recommendation { get; set; }
        public SymPsDoc.Paragraph Note { get; set; }

        public PsFindingAction Action { get; set; }
        public DisplayPsFinding DisplayPsFinding { get; set; }

        public bool CanMerge { get; set; }
        public string OkTitle { get; set; }

        /// <summary>SQL will be compiled by applying these insert strings.</summary>
        public List<IDbQueryInsertStrings> InsertStrings { get { return _InsertStrings; } }


        /// <summary>Insert strings of the parent finding list.</summary>
        internal Dictionary<string, string> ParentInsertStrings { get; set; }

        /// <summary>
        /// A command-line AllStatusType other than unknown overrides the stored status of every
        /// finding: Error and Warning read as Failed, OK as Ok, Missing as NoData, and any other
        /// value as Ok. Otherwise the value set by RunFinding is returned.
        /// </summary>
        public StatusType Status
        {
            get
            {
                if ( Alvovio.Help.Globals.BrileRoProperties.Current.CmdLine.AllStatusType == Diag.Tables.SdRptTbl.StatusType.unknown )
                {
                    return _Status;
                }

                switch ( Alvovio.Help.Globals.BrileRoProperties.Current.CmdLine.AllStatusType )
                {
                    case Diag.Tables.SdRptTbl.StatusType.Error: return StatusType.Failed;
                    case Diag.Tables.SdRptTbl.StatusType.Warning: return StatusType.Failed;
                    case Diag.Tables.SdRptTbl.StatusType.OK: return StatusType.Ok;
                    case Diag.Tables.SdRptTbl.StatusType.Missing: return StatusType.NoData;
                    default: return StatusType.Ok;
                }
            }

            private set { _Status = value; }
        }

        /// <summary>
        /// Builds a new report section on each read, using SectionTitle as both Id and Title.
        /// DetailedFindings come from Action, or from DisplayPsFinding when Action is null, so one
        /// of the two must be set. Note is added only when present.
        /// </summary>
        public PsReport_Findings Report
        {
            get
            {
                var p = new PsReport_Findings();
                p.Id = SectionTitle;
                p.Title = SectionTitle;
                p.Finding = Finding;
                p.PotentialImpacts = Impact;
                p.Recommendation = Recommendation;
                p.DetailedFindings = (this.Action == null) ? this.DisplayPsFinding.Details : this.Action.Details;
                p.Display = Display;
                p.CanMerge = CanMerge;
                p.Severity = Severity;
                p.Effort = Effort;

                if ( Note != null )
                {
                    p.Note.Add( Note );
                }

                return p;
            }
        }

        /// <summary>Exceptions caught. On exception, the function logs exception and continues.</summary>
        internal void RunFinding(Db db)
        {
            try
            {
                var dict = new Dictionary<string, string>();

                if ( ParentInsertStrings != null )
                {
                    // Place all parent finding List insert strings first.
                    dict.AddRange( ParentInsertStrings );
                }

                // Place all local Finding insert strings next and overwrite parent Finding List insert strings.
                foreach ( var insert_string in InsertStrings )
                {
                    insert_string.Compile( dict ); // Obtain possible queries to insert: {xyz}
                }

                if ( Action != null )
                {
                    // The action reads its insert strings from this property, so it must be set
                    // before Do is called.
                    Action.InsertStrings = dict;
                    Status = Action.Do( db, this );
                    if ( Status == StatusType.NoData )
                    {
                        // Only on the Action path does a NoData result replace the finding text,
                        // here with the translatable NoDataForFinding_LT paragraph.
                        Finding = new Paragraph( "NoDataForFinding_LT", Translate.Yes );
                    }
                }
                else
                {
                    DisplayPsFinding.InsertStrings = dict;
                    Status = DisplayPsFinding.Execute( db ).ToPsFinding();
                }

                // If specified, all findings will be this type.
                if ( Alvovio.Help.Globals.BrileRoProperties.Current.CmdLine.AllStatusType != Diag.Tables.SdRptTbl.StatusType.unknown )
                {
                    Status = StatusType.Failed;
                }
            }
            catch ( Exception ex )
            {
                // Any exception marks the finding Failed and is reported; it does not reach the
                // caller.
                Status = StatusType.Failed;
                ex.ReportTo( Alvovio.Help.ReportException.To.AlvovioAndDb, db );
            }
        }
        #endregion

        #region private

        private StatusType _Status;

        /// <summary>
        /// Findings display everything unless XAML sets Display.
        /// </summary>
        private Alvovio.Diag.Framework.PsDoc.Display _Display = Display.All;

        /// <summary>SQL will be compiled by applying these insert strings.</summary>
        private List<IDbQueryInsertStrings> _InsertStrings = new List<IDbQueryInsertStrings>();

        #endregion
    }

    // The findings can (can't) be merged at section(footnote). #410756
    // Merge means that the results are not bulleted if the results are SINGLE and SAME.

    /// <summary>Base class for executing actions</summary>
    /// <seealso cref="PsSqlAction"/>
    public abstract class PsFindingAction
    {
        /// <summary>
        /// Runs the check and returns the finding's status; RunFinding sets InsertStrings first.
        /// Details supplies the detailed-findings table for the report and is null unless
        /// overridden.
        /// </summary>
        protected internal abstract PsFinding.StatusType Do(Db db, PsFinding psFinding);
        protected internal virtual Table Details { get { return null; } }
        internal Dictionary<string, string> InsertStrings { get; set; }
    }

    [ContentProperty("RawSql")]
    public class PsSqlAction : PsDataTableAction
    {
        /// <summary>
        /// Key of an insert string whose text wraps this query: its {Sql} is replaced by RawSql
        /// before expansion. Example: with Wrap = "SELECT COUNT(*) FROM ({Sql}) q" and BaseQuery
        /// "Wrap", RawSql "SELECT a FROM t" becomes "SELECT COUNT(*) FROM (SELECT a FROM t) q".
        /// </summary>
        public string BaseQuery { get; set; }

        public string Sql
        {
            get
            {
                return this.ApplyInsertStrings(this.RawSql);
            }
            set
            {
                this.RawSql = value;
            }
        }

        public virtual string RawSql { get; set;  }

        /// <summary>
        /// Any returned row counts as a problem and gives Failed, an empty result gives Ok, and a
        /// DbException gives NoData. Other exceptions reach RunFinding and become Failed. The rows
        /// stay in DataTable for Details.
        /// </summary>
        protected internal override PsFinding.StatusType Do(Db db, PsFinding psFinding)
        {
            try
            {
                DataTable = Alvovio.Diag.Framework.Sql.ExecuteRows( db, this.Sql, DbException.Throw.Yes );
                return DataTable.Rows.Count > 0 ? PsFinding.StatusType.Failed : PsFinding.StatusType.Ok;
            }
            catch ( DbException )
            {
                return PsFinding.StatusType.NoData;
            }
        }

        protected internal override Table Details { get { return AsPsDocTable; } }

        #region

        /// <summary>
        /// When RunFinding has not set InsertStrings, the raw text is returned without any
        /// BaseQuery wrapping. Otherwise the wrapping is applied first, so placeholders inside the
        /// wrapper are expanded as well, to five levels as in DbQuery.
        /// </summary>
        private string ApplyInsertStrings(string sql)
        {
            if ( this.InsertStrings == null )
            {
                return sql;
            }

            if ( sql == null )
            {
                return null;
            }

            var b = new StringBuilder();

            string str;

            if ( this.BaseQuery != null && this.InsertStrings.TryGetValue(this.BaseQuery, out str))
            {
                sql = str.Replace("{Sql}", sql);
            }

            if ( !sql.Contains( '{' ) )
            {
                return sql;
            }

            ProcessInsertStrings( b, sql, this.InsertStrings, 5 );
            return b.ToString();
        }

        /// <summary>
        /// Uses the same splitting and lookup as DbQuery.ProcessInsertStrings, working on the
        /// finding's merged map.
        /// </summary>
        private void ProcessInsertStrings(StringBuilder b, string str, Dictionary<string, string> map, int max_recursion)
        {
            if ( max_recursion == 0 )
            {
                b.Append( str );
                return;
            }

            while ( str != null && str.Length > 0 )
            {
                var open_bracket = str.BisectAt( '{', out str );
                b.Append( open_bracket );

                // Handle replacement
                if ( str != null )
                {
                    var s = str.BisectAt( '}', out str ); // open bracket already removed by BisectAt function.

                    string value;
                    if ( map.TryGetValue( s, out value ) ) // Replacement found.
                    {
                        ProcessInsertStrings( b, value, map, max_recursion - 1 ); // Reapply string to allow nested replacement and put back '{' and '}'.
                    }
                    else // Not found
                    {
                        b.Append( '{' + s );
                        if ( str != null )
                        {
                            b.Append( '}' );
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Enumerating the list yields its Findings in order.
    /// </summary>
    [ContentProperty("Findings")]
    public class PsFindingList : IEnumerable<PsFinding>
    {
        public List<IDbQueryInsertStrings> InsertStrings { get { return _InsertStrings; } }
        public List<PsFinding> Findings { get { return _Findings; } }

        /// <summary>Exceptions caught. On exception, the function logs exception and continues.</summary>
        public void RunFindings(Db db)
        {
            // One map is shared by every finding. Each finding copies it into its own dictionary
            // before adding keys, so the shared map is not changed.
            var list = new Dictionary<string, string>();
            foreach ( var insert_string in InsertStrings )
            {
                insert_string.Compile( list ); // Obtain possible queries to insert: {xyz}
            }

            var object_name = new ObjectName( this );

            // Issue#330417: Unexpected SD.SDPS.exe behavior
            foreach ( var finding in Findings )
            {
                // If running or logging one finding fails, the failure is reported and the
                // remaining findings still run.
                try
                {
                    finding.ParentInsertStrings = list;
                    finding.RunFinding( db );

                    var str = string.Format( "SectionTitle: {0}", finding.SectionTitle );
                    new Alvovio.Diag.Tables.SdCmdLog( object_name, GetEntryType( finding ), str ).Write( db );
                }
                catch ( Exception ex )
                {
                    ex.ReportTo( Alvovio.Help.ReportException.To.AlvovioAndDb, db );
                }
            }
        }


        /// <summary>
        /// NoData and Ok map to their own entry types. Any other status, here Failed, maps by
        /// Severity to FindingHigh, FindingMedium or FindingLow. Status is read through its getter,
        /// so the command-line override applies.
        /// </summary>
        private Alvovio.Diag.Tables.SdCmdLogTbl.EntryType GetEntryType(PsFinding finding)
        {
            if ( finding.Status == PsFinding.StatusType.NoData )
            {
                return Diag.Tables.SdCmdLogTbl.EntryType.FindingNoData;
            }

            if ( finding.Status == PsFinding.StatusType.Ok )
            {
                return Diag.Tables.SdCmdLogTbl.EntryType.FindingOk;
            }

            switch ( finding.Severity )
            {
                case PsFinding.Rating.High: return Diag.Tables.SdCmdLogTbl.EntryType.FindingHigh;
                case PsFinding.Rating.Medium: return Diag.Tables.SdCmdLogTbl.EntryType.FindingMedium;
                case PsFinding.Rating.Low: return Diag.Tables.SdCmdLogTbl.EntryType.FindingLow;
                default: return Diag.Tables.SdCmdLogTbl.EntryType.FindingNoData;
            }
        }

        /// <summary>
        /// Reads the findings from a manifest resource of the named assembly.
        /// </summary>
        public static PsFindingList LoadFromXaml(string assembly_name, string resource_path)
        {
            using ( var s = VerifiedAssembly.LoadFromExeDir( assembly_name ).GetManifestResourceStream( resource_path ) )
            {
                var findings = (PsFindingList) Alvovio.Help.SdXamlReader.Load( s );
                return findings;
            }
        }

        public IEnumerator<PsFinding> GetEnumerator()
        {
            return _Findings.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Findings.GetEnumerator();
        }

        #region private

        private List<IDbQueryInsertStrings> _InsertStrings = new List<IDbQueryInsertStrings>();
        private List<PsFinding> _Findings = new List<PsFinding>();

        #endregion
    }

    /// <summary>Base class for executing Check tests</summary>
    /// <seealso cref="PsSqlAction"/>
    public abstract class PsTestsAction : PsDataTableAction
    {
        /// <summary>
        /// Lets a derived check, or any outside code, set the result table that Details shows.
        /// </summary>
        public DataTable Results { get { return this.DataTable; } set { this.DataTable = value; } }
        protected internal override Table Details { get { return AsPsDocTable; } }
    }
}
