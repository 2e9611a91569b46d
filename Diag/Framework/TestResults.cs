/*
 * Builds the status grids shown in test reports. Tests is a grid of test rows whose Status is
 * folded from row statuses through SdRptTbl.UpdateStatus. TestsSingleCol fixes its column layout
 * at construction, and each AddTest overload throws InvalidOperationException on a layout it
 * doesn't accept. TestResults groups TestResult items by status and, in FillGridWithResults, turns
 * each into an expander, status and text row of its own grid, with the item's nested Tests
 * attached as a sub-grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Tables;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Lets XmlSerializer write and read both derived grids where a Tests is expected.
    /// </summary>
    [XmlInclude(typeof(TestsSingleCol))]
    [XmlInclude(typeof(TestsMultipleCol))]
    public abstract class Tests : ShGrid
    {
        /// <summary>
        /// Starts in Init so UpdateStatus() can tell that no status has been folded in yet.
        /// </summary>
        public Tests() : base()
        {
            Status = SdRptTbl.StatusType.Init;
            ShowGridLines = false;
        }

        /// <summary>
        /// The Status_LT header is added before any header a subclass constructor adds.
        /// </summary>
        public Tests(bool hasStatusColumn) : this()
        {
            HasStatusColumn = hasStatusColumn;
            if (HasStatusColumn)
                Headers.Add(new Header("Status_LT"));
        }
        

        public bool AreTestsPresent
        {
            get
            {
                if (Rows == null || Rows.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// A grid without rows still counts as content when its headers are shown.
        /// </summary>
        public override bool HasContent
        {
            get
            {
                return AreTestsPresent || ShowHeaders;
            }
        }

        public bool HasStatusColumn { get; set; }

        public SdRptTbl.StatusType Status { get; set; }

        /// <summary>
        /// Rows are ordered by their status cell through SortStatusCell; a grid with no status
        /// column is left as is.
        /// </summary>
        public void Sort()
        {
            int statusColIndex = FindStatusColumn();
            if(statusColIndex != -1)
                Rows.Sort(new SortStatusCell(statusColIndex));
        }

        public void UpdateStatus(SdRptTbl.StatusType newStatus)
        {
            Status = SdRptTbl.UpdateStatus(Status, newStatus);
        }

        /// <summary>
        /// Only while Status is still Init are the row statuses folded in; if that leaves it Init,
        /// as with no rows or no status column, it becomes Pass. Returns this for chaining.
        /// </summary>
        public Tests UpdateStatus()
        {
            if (Status == SdRptTbl.StatusType.Init)
                SetFinalStatus();

            if (Status == SdRptTbl.StatusType.Init)
                Status = SdRptTbl.StatusType.Pass;

            return this;
        }

        /// <summary>
        /// Lazily yields, only when HasStatusColumn is set and the column is found, the status of
        /// each row whose cell in that column is a StatusCell.
        /// </summary>
        public IEnumerable<SdRptTbl.StatusType> Statuses
        {
            get
            {
                if (HasStatusColumn)
                {
                    int colIndex = FindStatusColumn();
                    if (colIndex != -1)
                        foreach (var row in Rows)
                            if (row.Cells[colIndex] is StatusCell)
                                yield return (row.Cells[colIndex] as StatusCell).Status;
                }
            }
        }

        private void SetFinalStatus()
        {
            foreach (var status in Statuses)
                UpdateStatus(status);
        }
        
        public virtual void CopyToClipboard(StringBuilder clipboardData) { }
    }

    public class TestsMultipleCol : Tests
    {
        public TestsMultipleCol() : base() { }

        public TestsMultipleCol(bool hasStatusColumn) : base(hasStatusColumn) { }
    }

    public class TestsSingleCol : Tests
    {
        /// <summary>
        /// Fixes which AddTest overloads this grid accepts.
        /// </summary>
        private OptionTypes _OptionTypes;

        public TestsSingleCol() : base() {
            _OptionTypes = OptionTypes.Text;
            Headers.Add(new Header("Tests"));
        }

        /// <summary>
        /// With a status column the layout is Status_Text and the headers are Status_LT then Tests.
        /// </summary>
        public TestsSingleCol(bool hasStatusColumn) : base(hasStatusColumn) {
            _OptionTypes = hasStatusColumn ? OptionTypes.Status_Text : OptionTypes.Text;
            Headers.Add(new Header("Tests"));
        }

        /// <summary>
        /// Builds a Text grid with one row per string, in the given order.
        /// </summary>
        public TestsSingleCol(params string[] tests) : this(false)
        {            
            foreach (string test in tests)
                AddTest(test);
        }

        /// <summary>
        /// Later names callers combine with |: those that add a status column are Status_Text,
        /// the others Text (0), so a combination gives the layout with the status column.
        /// </summary>
        public enum OptionTypes { Text, Status_Text, Expander_Text, Epander_Status_Text,
            Numbers = Text, ColumnNotUsed = Text, StatusIcons = Status_Text, Result = Status_Text, ColumnsAreSeparatedByDashes = Status_Text }
        /// <summary>
        /// Headers follow the layout: Expander, then Status, then Tests. HasStatusColumn stays
        /// false, so Statuses yields nothing and the final status rests on what AddTest accumulates
        /// in Status.
        /// </summary>
        public TestsSingleCol(OptionTypes optionTypes)
        {
            _OptionTypes = optionTypes;
            ShowGridLines = false;
            if (_OptionTypes == OptionTypes.Epander_Status_Text || _OptionTypes == OptionTypes.Expander_Text)
                Headers.Add(new Header("Expander"));
            if (_OptionTypes == OptionTypes.Epander_Status_Text || _OptionTypes == OptionTypes.Status_Text)
            {
                HasStatusColumn = false;
                Headers.Add(new Header("Status"));
            }
            Headers.Add(new Header("Tests"));
        }

        public void AddTest(string text)
        {
            if (_OptionTypes != OptionTypes.Text)
                throw new InvalidOperationException("TestsSingleCol was initialized to require " + _OptionTypes.ToString());

            Row row = new Row();
            row.Cells.Add(new TextCell(text));

            Rows.Add(row);
        }

        /// <summary>
        /// Accepts Status_Text and Epander_Status_Text; for the latter an empty ExpanderCell goes
        /// first so cells line up with the headers. Each call folds the row status into Status.
        /// </summary>
        public void AddTest(SdRptTbl.StatusType status, string text, TextCell.WrapType wrapOption = TextCell.WrapType.WrapWithOverflow)
        {
            if (_OptionTypes != OptionTypes.Status_Text && _OptionTypes != OptionTypes.Epander_Status_Text)
                throw new InvalidOperationException("TestsSingleCol was initialized to require " + _OptionTypes.ToString());

            Row row = new Row();
            if(_OptionTypes == OptionTypes.Epander_Status_Text)
                row.Cells.Add(new ExpanderCell());
            row.Cells.Add(new StatusCell(status));
            TextCell textCell = new TextCell(text);
            textCell.TextWrapping = wrapOption;
            row.Cells.Add(textCell);

            Rows.Add(row);

            Status = SdRptTbl.UpdateStatus(Status, status);
        }

        /// <summary>
        /// Raises Status to at least status, and in each row raises the first StatusCell if lower;
        /// the break stops at that first status cell whether or not it changed.
        /// </summary>
        public void SetMaxStatus(SdRptTbl.StatusType status)
        {
            if (Status < status)
                Status = status;

            foreach (Row row in Rows)
                foreach (Cell cell in row.Cells)
                    if (cell is StatusCell)
                    {
                        if((cell as StatusCell).Status >= status)
                            break;
                        (cell as StatusCell).Status = status;
                        break;
                    }
        }
        /// <summary>
        /// Expander_Text rows carry no status, so None is passed and Status isn't updated.
        /// </summary>
        public void AddTest(string text, params string[] expanderlist)
        {
            if (_OptionTypes != OptionTypes.Expander_Text)
                throw new InvalidOperationException("TestsSingleCol was initialized to require " + _OptionTypes.ToString());

            AddTest(SdRptTbl.StatusType.None, text, expanderlist);
        }

        /// <summary>
        /// Each expander item becomes a row of a nested Text grid attached to the text cell; the
        /// expander is displayed only when there is at least one item. Status is folded only for
        /// Epander_Status_Text.
        /// </summary>
        public void AddTest(SdRptTbl.StatusType status, string text, params string[] expanderlist)
        {
            ExpanderCell expanderCell = new ExpanderCell();

            if (_OptionTypes == OptionTypes.Epander_Status_Text || _OptionTypes == OptionTypes.Expander_Text)
            {
                Row row = new Row();

                row.Cells.Add(expanderCell);
                if (_OptionTypes == OptionTypes.Epander_Status_Text)
                    row.Cells.Add(new StatusCell(status));
                TestResult testResult = new TestResult();
                testResult.Result = text;
                if (expanderlist.Length > 0)
                {
                    expanderCell.IsDisplayed = true;
                    TestsSingleCol tests = new TestsSingleCol();
                    for (int iTest = 0; iTest < expanderlist.Length; ++iTest)
                    {
                        tests.AddTest(expanderlist[iTest]);
                    }

                    testResult.Tests = tests;
                }
                row.Cells.Add(CreateTextCell(testResult));
                Rows.Add(row);

                if (_OptionTypes == OptionTypes.Epander_Status_Text)
                    Status = SdRptTbl.UpdateStatus(Status, status);

                return;
            }

            throw new InvalidOperationException("TestsSingleCol was initialized to require " + _OptionTypes.ToString());
        }

        private TextCell CreateTextCell(TestResult testResult)
        {
            TextCell retVal = new TextCell(testResult.Result);
            retVal.ShGrid = testResult.Tests;
            return retVal;
        }
    }

    /// <summary>
    /// Results are kept per status, so the grid rows come out grouped by status in ascending order.
    /// </summary>
    public class TestResults
    {
        public TestResults()
        {
            Grid = new ShGrid();
            Grid.Headers.Add(new ExpanderHeader());
            Grid.Headers.Add(new StatusHeader());
            Grid.Headers.Add(new Header());
            Grid.ShowGridLines = false;
        }

        public TestResults(String id) : this()
        {
            Id = id;
        }

        public TestResults(String id, SdRptTbl.StatusType status) : this(id)
        {
            Status = status;
        }

        /// <summary>
        /// Id and Grid are left out of XML, so only Status and TestResultList are written.
        /// </summary>
        [XmlIgnore]
        public string Id { get; set; }

        [XmlIgnore]
        public ShGrid Grid { get; set; }

        public SdRptTbl.StatusType Status { get; set; }

        /// <summary>
        /// The getter returns a new flattened list in ascending status order; the setter appends
        /// each item through Add instead of replacing what is held.
        /// </summary>
        public List<TestResult> TestResultList
        {
            get
            {
                List<TestResult> retVal = new List<TestResult>();
                foreach (var KvPair in _Results)
                    retVal.AddRange(KvPair.Value);
                return retVal;
            }
            set
            {
                foreach (var item in value)
                    Add(item);
            }
        }

        public bool HasResults { get { return _Results.Count > 0; } }

        /// <summary>
        /// Creates the status group on first use and folds the status into Status.
        /// </summary>
        public void Add(TestResult testResult)
        {
            if(!_Results.ContainsKey(testResult.Status))
                _Results.Add(testResult.Status, new List<TestResult>());
            _Results[testResult.Status].Add(testResult);
            Status = SdRptTbl.UpdateStatus(Status, testResult.Status);
        }

        /// <summary>
        /// Appends one row per result, items in insertion order within each group; rows already in
        /// Grid stay, so each call adds the full set again.
        /// </summary>
        public void FillGridWithResults()
        {
            foreach (var kvPair in _Results)
                Add(kvPair.Value);
        }

        private SortedDictionary< SdRptTbl.StatusType, List<TestResult> > _Results = new SortedDictionary<SdRptTbl.StatusType,List<TestResult>>();
        
        /// <summary>
        /// Nested test grids are sorted by status before the row is built.
        /// </summary>
        private void Add(List<TestResult> list)
        {
            foreach (var item in list)
            {
                if(item.Tests != null && item.Tests.AreTestsPresent)
                    item.Tests.Sort();
                Grid.Rows.Add(CreateStatusRow(item));
            }
        }

        /// <summary>
        /// Cells match the three headers; a TestResultEx with at least one entry in Kbs gets a
        /// TextUrl with one URL per entry. The expander is displayed only when the nested grid has
        /// rows.
        /// </summary>
        private StatusRow CreateStatusRow(TestResult testResult)
        {
            StatusRow statusRow = new StatusRow(testResult.Status);

            ExpanderCell expanderCell = new ExpanderCell();
            statusRow.Cells.Add(expanderCell);
            statusRow.Cells.Add(new StatusCell(testResult.Status));
            if (testResult is TestResultEx && (testResult as TestResultEx).Kbs != null && (testResult as TestResultEx).Kbs.Count > 0)
            {
                statusRow.Cells.Add(CreateTextUrl(testResult as TestResultEx));
            }
            else
            {
                statusRow.Cells.Add(CreateTextCell(testResult));
            }

            if (testResult.Tests != null && testResult.Tests.AreTestsPresent)
            {
                expanderCell.IsDisplayed = true;
            }

            return statusRow;
        }

        private TextUrl CreateTextUrl(TestResultEx testResult)
        {
            TextUrl statusText = new TextUrl(testResult.Result);
            statusText.ShGrid = testResult.Tests;
            foreach (var kb in testResult.Kbs)
            {
                statusText.Urls.Add(kb.ToUrl());
            }
            return statusText;
        }      

        private TextCell CreateTextCell(TestResult testResult)
        {
            TextCell retVal = new TextCell(testResult.Result);
            retVal.ShGrid = testResult.Tests;
            return retVal;
        }
    }
}
