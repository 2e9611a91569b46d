/*
 * Reads a delimited log file line by line into an in-memory DataTable whose columns come from the
 * added fields, then runs each added test condition against that table. Execute picks the
 * single-line or the multi-line pass. The single-line pass splits each non-empty, non-comment line
 * with ParseLine and adds it as a row, and can also hand the row to the overridable SDBZ hooks.
 * Subclasses can override ParseLine and those hooks, and can build rows across several lines with
 * StartNewRow, SetData and EndRow, which all write to the table the current pass created. Fields
 * must be added before Execute, since nothing is read without them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Alvovio.Diag.Framework
{
    public class SdLogParser
    {
        #region Fields
        /// <summary>
        /// Table built by the last parse. Each parse sets it to null before opening the file, so it
        /// stays null when the open fails and Execute then skips the tests.
        /// </summary>
        private DataTable _db = null;
        private List<SdLogField> DbFields = null;
        private List<SdLogCondition> Tests = null;
        /// <summary>
        /// Values gathered for the row being built by the multi-line helpers; cleared whenever a
        /// row is committed or discarded.
        /// </summary>
        private List<object> RowData = null;

        #endregion

        #region Constructors
        public SdLogParser()
        {
            LogFileName = null;
            Delimiter = ',';
            CommentStartSeq = null;
            TableName = "LogParserTable";
            RowData = new List<object>();
            AddToSDBZ = false;

            DbFields = new List<SdLogField>();
            Tests = new List<SdLogCondition>();            
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves AddToSDBZ at its default false.
        /// </summary>
        public SdLogParser(string logfile, char delimit)
        {
            LogFileName = logfile;
            Delimiter = delimit;
            CommentStartSeq = null;
            TableName = "LogParserTable";
            RowData = new List<object>();

            DbFields = new List<SdLogField>();
            Tests = new List<SdLogCondition>();
        }
        #endregion

        #region Properties
        public string LogFileName { get; set; }
        public char Delimiter { get; set; }
        /// <summary>
        /// Lines starting with this prefix are skipped during parsing; null or empty turns comment
        /// skipping off.
        /// </summary>
        public string CommentStartSeq { get; set; }
        public bool IsMultiLineParse { get; set; }
        public bool AddToSDBZ { get; set; }
        public string TableName { get; set; }
        #endregion


        #region Abstract interface
        /// <summary>
        /// Splits on Delimiter with no trimming or quoting, so "a, b" gives "a" and " b". A null or
        /// empty result makes the parse skip the line.
        /// </summary>
        public virtual String[] ParseLine(string line)
        {
            return line.Split(new char[] { Delimiter });
        }

        public virtual bool CreateSDBZTable()
        {
            // not implemented by default - subclass must implement this if want to send data
            return true;
        }

        public virtual bool InsertSDBZRow(object[] RowData)
        {
            // not implemented by default - subclass must implement this if want to send data
            return true;
        }
        #endregion

        #region multi-line record support functions
        /// <summary>
        /// Commits the gathered values as a row only when discarding is not asked for and at least
        /// one value was gathered, then always clears them. Needs _db, so it only works while a
        /// parse has a table.
        /// </summary>
        protected void StartNewRow(bool bDiscardPrevData)
        {
            // close the previous row unless the caller wants to discard
            if (false == bDiscardPrevData)
            {
                if (RowData.Count > 0)
                {
                    this._db.Rows.Add(RowData.ToArray());
                    if (this.AddToSDBZ)
                    {
                        this.InsertSDBZRow(RowData.ToArray());
                    }
                }
            }
            RowData.Clear();
        }

        /// <summary>
        /// List.Insert shifts later values, so values land in their intended columns only when set
        /// in ascending index order from 0. An index past the gathered count throws. A value is
        /// stored only when its runtime type is assignable from the column type: for example, an
        /// int for a long column is dropped.
        /// </summary>
        protected void SetData(int index, object value)
        {
            if (true == value.GetType().IsAssignableFrom(DbFields[index].DataType))
            {
                RowData.Insert(index, value);
            }
        }

        /// <summary>
        /// Unlike StartNewRow, this adds a row even when nothing was gathered, leaving every column
        /// at its default.
        /// </summary>
        protected void EndRow()
        {
            object[] readyrow = RowData.ToArray();
            this._db.Rows.Add(readyrow);
            if (this.AddToSDBZ)
            {
                this.InsertSDBZRow(readyrow);
            }
            RowData.Clear(); 
        }
        #endregion

        /// <summary>
        /// Does nothing unless a file name is set and at least one field has been added. A failure
        /// to open leaves no table; a failure while reading leaves the table as it was when the
        /// failure hit.
        /// </summary>
        private void ParseLog()
        {
            // Returns before _db is reset, so with no file name a previous table is kept and
            // Execute runs the tests on it again.
            if (this.LogFileName == null || this.DbFields.Count <= 0) return;

            // Here this only means that a comment prefix is set; it does not select a parse mode.
            bool multiline = !string.IsNullOrEmpty(CommentStartSeq);

            StreamReader file = null;

            try
            {
                this._db = null;
                // FileShare.ReadWrite lets the log be read while another process still has it open
                // for writing.
                file = new StreamReader(new FileStream(this.LogFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                this._db = new DataTable(this.TableName);
                foreach (SdLogField field in DbFields)
                {
                    // Columns follow AddField order, and the split values fill them by position.
                    this._db.Columns.Add(field.ColumnName, field.DataType);
                }

                if (this.AddToSDBZ)
                {
                    // create a table in SDBZ, if the specified one is not created yet
                    this.CreateSDBZTable();
                }
                
                string line = null;
                while ((line = file.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        try
                        {
                            // check if it is comment or not
                            if (multiline && line.StartsWith(CommentStartSeq))
                            {
                                continue;
                            }

                            // parse the line                            
                            string[] fields = this.ParseLine(line);
                            if (fields == null || fields.Length == 0)
                            {
                                continue;
                            }
                           
                            // push it to the memory
                            this._db.Rows.Add(fields);
                            // The SDBZ copy is made only after the table accepted the row, so a
                            // rejected line reaches neither.
                            if (this.AddToSDBZ)
                            {
                                this.InsertSDBZRow(fields);
                            }

                        }
                        catch
                        {
                            // Reached when ParseLine or Rows.Add throws, for example when a value
                            // does not convert to its column type or a line has more values than
                            // columns. The line is dropped and reading goes on. Fewer values than
                            // columns do not throw; the trailing columns keep their defaults.
                            continue;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Open and read failures stop here without being rethrown. After a mid-file
                // failure the table keeps the rows added so far, and Execute still tests them.
                string _ = e.Message;
            }
            finally
            {
                if( file != null ) file.Dispose();
            }
        }

        /// <summary>
        /// Builds a fresh table from the fields and reads the file with the same open, sharing,
        /// empty-line and comment rules as ParseLog.
        /// </summary>
        private void ParseMultilineLog()
        {
            if (this.LogFileName == null || this.DbFields.Count <= 0) return;

            bool multiline = !string.IsNullOrEmpty(CommentStartSeq);

            StreamReader file = null;
            try
            {
                this._db = null;
                file = new StreamReader(new FileStream(this.LogFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                this._db = new DataTable(this.TableName);
                foreach (SdLogField field in DbFields)
                {
                    this._db.Columns.Add(field.ColumnName, field.DataType);
                }

                if (this.AddToSDBZ)
                {
                    // create a table in SDBZ, if the specified one is not created yet
                    this.CreateSDBZTable();
                }

                string line = null;
                while ((line = file.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        try
                        {
                            // check if it is comment or not
                            if (multiline && line.StartsWith(CommentStartSeq))
                            {
                                continue;
                            }

                            // parse the line                            
                            string[] fields = this.ParseLine(line);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                string _ = e.Message;
            }
            finally
            {
                if (file != null) file.Dispose();
            }
        }

        /// <summary>
        /// Null fields are ignored. The order of calls decides the column order and which split
        /// value fills each column.
        /// </summary>
        public void AddField(SdLogField field)
        {
            if (field != null)
            {
                this.DbFields.Add(field);
            }
        }

        /// <summary>
        /// Null conditions are ignored; the others run in the order they were added.
        /// </summary>
        public void AddTestCondition(SdLogCondition test)
        {
            if (test != null)
            {
                this.Tests.Add(test);
            }
        }

        public void Execute()
        {
            if (this.DbFields.Count <= 0) return;

            if (!IsMultiLineParse)
            {
                // parse the log
                ParseLog();
            }
            else
            {
                // when we did multiline log parsing
                ParseMultilineLog();                
            }


            // run queries - if ParseLog/ParseMultilineLog did not create
            //  the object - this would not be called, but that's ok.
            if (this._db == null) return;
            // Each condition gets the same table, so any change one makes to it is seen by the
            // conditions after it.
            foreach (SdLogCondition cond in this.Tests)
            {
                cond.Execute(this._db);
            }

            
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it affect later Execute
        /// calls.
        /// </summary>
        public List<SdLogCondition> GetTests()
        {
            return this.Tests;
        }

    }

    public class SdLogField
    {
        public SdLogField(Type type, string name)
        {
            this.DataType = type;
            this.ColumnName = name;
        }

        public Type DataType { get; set; }
        public string ColumnName { get; set; }
    }
}
