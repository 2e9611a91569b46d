/*
 * Row classes for the threat-scan tables: SmrRep for reputations, SmrLpFile for tested load-point
 * files and SmrLpTest for each test result. Each class is bound to its table class by
 * FieldProperty attributes, which the inherited TableRow members read and write. Enum properties
 * map to two columns at once, an Integer and a String. Lookups and updates build SqlWhere filters
 * from the tables' static Field accessors, and SmrLpFile rows are always matched by FileIdFK
 * rather than by a row id. SmrLpFile.LookupListNotTested ties the file and test tables together
 * with a NOT IN subquery.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using ProgramType = Alvovio.Diag.Framework.Win.SMR.ProgramType;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The reputation of a file, keyed by its file UID or, for files not collected, its MD5.
    /// </summary>
    public class SmrRep : TableRow<SmrRep, SmrRepTbl>
    {
        /// <summary>
        /// Mapped by the literal "rowid" because SmrRepTbl.Fields declares no RowId member.
        /// </summary>
        [FieldProperty(typeof(SmrRepTbl), "rowid")]
        public long RowId { get; set; }

        /// <summary>
        /// Stays 0 for rows made by the MD5 constructor, which chains to the file-id constructor
        /// with fileUID 0.
        /// </summary>
        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.MD5_LTH)]
        public string MD5 { get; set; }

        /// <summary>
        /// One enum property mapped to two columns, RepI (Integer) and Rep_LTHD (String);
        /// Prevalence below pairs PrevalenceI with Prevalence_LTHD the same way.
        /// </summary>
        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.RepI, SmrRepTbl.Fields.Rep_LTHD)]
        public SmrRepTbl.RepType Rep { get; set; }

        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.PrevalenceI, SmrRepTbl.Fields.Prevalence_LTHD)]
        public SmrRepTbl.PrevalenceType Prevalence { get; set; }

        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.FirstSeen_LTH)]
        public DateTime FirstSeen { get; set; }

        /// <summary>The raw reputation score the band was worked out from.</summary>
        [FieldProperty(typeof(SmrRepTbl), SmrRepTbl.Fields.RepValue)]
        public int Reputation { get; set; }

        public SmrRep()
        {
        }

        /// <summary>
        /// Leaves MD5 at null; rows made here are meant to be found by FileId.
        /// </summary>
        public SmrRep(long fileUID, SmrRepTbl.RepType Rep, DateTime TimeFirstSeen, SmrRepTbl.PrevalenceType PrevalenceLevel, int reputation)
        {
            FileId = fileUID;
            this.Rep = Rep;
            FirstSeen = TimeFirstSeen;
            Prevalence = PrevalenceLevel;
            Reputation = reputation;
        }

        /// <summary>
        /// Runs the file-id constructor first with 0, then sets MD5, so a row from here has FileId
        /// 0 and whatever hash was passed.
        /// </summary>
        public SmrRep(string md5Hash, SmrRepTbl.RepType Rep, DateTime TimeFirstSeen, SmrRepTbl.PrevalenceType PrevalenceLevel, int reputation)
            : this(0, Rep, TimeFirstSeen, PrevalenceLevel, reputation)
        {
            MD5 = md5Hash;
        }

        /// <summary>
        /// The reputation of the file, or null when it has none.
        /// </summary>
        public static SmrRep Lookup(Db db, long fileId)
        {
            // Builds one equality on FileIdFK and passes it to the inherited Lookup with null as
            // the third argument.
            return Lookup(db, new SqlWhere().And(SmrRepTbl.FileIdFK, SqlWhere.Operator.Equal, fileId), null);
        }

        /// <summary>
        /// Same pattern keyed on MD5_LTH; overload resolution picks this one for a string argument
        /// and the other one for a long.
        /// </summary>
        public static SmrRep Lookup(Db db, string md5)
        {
            return Lookup(db, new SqlWhere().And(SmrRepTbl.MD5_LTH, SqlWhere.Operator.Equal, md5), null);
        }
    }

    /// <summary>
    /// A load-point file the threat scan tests: its score, status and where the status came from.
    /// </summary>
    public class SmrLpFile : TableRow<SmrLpFile, SmrLpFileTbl>
    {
        /// <summary>
        /// The key that ByFile filters every update on, so all rows sharing a FileId are changed
        /// together.
        /// </summary>
        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.FileName_LTH)]
        public string FileName { get; set; }

        /// <summary>
        /// Stored in FileTypeI and FileType_LTHD together.
        /// </summary>
        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.FileTypeI, SmrLpFileTbl.Fields.FileType_LTHD)]
        public ProgramType FileType { get; set; }

        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.Score_LTH)]
        public int Score { get; set; }

        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.StatusI, SmrLpFileTbl.Fields.Status_LTHD)]
        public SmrLpFileTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.SourceStatusI, SmrLpFileTbl.Fields.SourceStatus_LTHD)]
        public SmrLpFileTbl.StatusSourceType StatusSource { get; set; }

        /// <summary>
        /// Neither constructor sets RepId, so it stays 0 until a static Update writes it.
        /// </summary>
        [FieldProperty(typeof(SmrLpFileTbl), SmrLpFileTbl.Fields.RepIdFK)]
        public long RepId { get; set; }

        public SmrLpFile()
        {
        }

        /// <summary>
        /// Score starts at 0, Status at Inactive and StatusSource at Internal, the zero values of
        /// their types, and RepId at 0.
        /// </summary>
        public SmrLpFile(long FileUID, string FileName, ProgramType FileType)
        {
            FileId = FileUID;
            this.FileName = FileName;
            this.FileType = FileType;
        }

        /// <summary>
        /// Shared filter for the update methods: FileIdFK equal to the given id.
        /// </summary>
        static SqlWhere ByFile(long fileId)
        {
            return new SqlWhere().And(SmrLpFileTbl.FileIdFK, SqlWhere.Operator.Equal, fileId);
        }

        /// <summary>
        /// Files with no test row yet.
        /// </summary>
        public static List<SmrLpFile> LookupListNotTested(Db db)
        {
            var sql = new Sql(db, TableName);
            // The condition is raw text: it keeps files whose FileIdFK is NOT IN the set of
            // FileIdFK values in SmrLpTestTbl. With test rows only for file 7, file 7 is skipped
            // and file 8 is returned. Under SQL's NOT IN rules, a NULL in that set would make no
            // row match.
            sql.Where = new SqlWhere(SmrLpFileTbl.FileIdFK + " NOT IN (SELECT " + SmrLpTestTbl.FileIdFK + " FROM " + SmrLpTestTbl.ToString() + ")");
            return LookupList(sql);
        }

        /// <summary>
        /// Every file, highest score first.
        /// </summary>
        public static List<SmrLpFile> LookupListSorted(Db db)
        {
            var sql = new Sql(db, TableName);
            // Descending on Score_LTH, so a file scoring 90 comes before one scoring 40; nothing
            // here orders ties.
            sql.AddOrderBy(SmrLpFileTbl.Score_LTH, SqlInst.OrderBy.Descending);
            return LookupList(sql);
        }

        /// <summary>
        /// Points the file's rows at its reputation row.
        /// </summary>
        public static void Update(Db db, long fileId, long repId)
        {
            // Builds a throwaway row that holds just FileId and RepId, names only RepIdFK in the
            // field list, and applies it to every row ByFile matches.
            new SmrLpFile { FileId = fileId, RepId = repId }.Update(db, new List<Field> { SmrLpFileTbl.RepIdFK }, ByFile(fileId));
        }

        public static void Update(Db db, long fileId, long repId, int score, SmrLpFileTbl.StatusType status, SmrLpFileTbl.StatusSourceType statusSource)
        {
            // The list names both columns of each status pair, so the integer and string forms are
            // written together with the score and RepIdFK.
            new SmrLpFile { FileId = fileId, RepId = repId, Score = score, Status = status, StatusSource = statusSource }
                .Update(db, new List<Field> { SmrLpFileTbl.RepIdFK, SmrLpFileTbl.Score_LTH, SmrLpFileTbl.StatusI, SmrLpFileTbl.Status_LTHD, SmrLpFileTbl.SourceStatusI, SmrLpFileTbl.SourceStatus_LTHD }, ByFile(fileId));
        }

        /// <summary>
        /// Assigns the values on this instance before calling the inherited Update on it, the same
        /// order the static overloads use. FileId must already be set, because ByFile filters on
        /// it. RepIdFK is not in the list, so RepId is not written here.
        /// </summary>
        public void UpdateScore(Db db, SmrLpFileTbl.StatusType status, SmrLpFileTbl.StatusSourceType statusSource, int score)
        {
            Status = status;
            StatusSource = statusSource;
            Score = score;
            Update(db, new List<Field> { SmrLpFileTbl.Score_LTH, SmrLpFileTbl.StatusI, SmrLpFileTbl.Status_LTHD, SmrLpFileTbl.SourceStatusI, SmrLpFileTbl.SourceStatus_LTHD }, ByFile(FileId));
        }
    }

    /// <summary>
    /// One test of a load-point file: the test, its result and value, and the score it gave.
    /// </summary>
    public class SmrLpTest : TableRow<SmrLpTest, SmrLpTestTbl>
    {
        /// <summary>
        /// Matched both by LookupList and by the subquery in SmrLpFile.LookupListNotTested.
        /// </summary>
        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.Score_LTH)]
        public int Score { get; set; }

        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.Test_LTHD)]
        public string Test { get; set; }

        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.Result_LTHD)]
        public string Result { get; set; }

        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.Value_LTHD)]
        public string Value { get; set; }

        /// <summary>
        /// Neither constructor sets it, so it stays null unless assigned.
        /// </summary>
        [FieldProperty(typeof(SmrLpTestTbl), SmrLpTestTbl.Fields.Information_LTHD)]
        public string Information { get; set; }

        public SmrLpTest()
        {
        }

        /// <summary>
        /// Sets every mapped property except Information.
        /// </summary>
        public SmrLpTest(long fileUid, int score, string test, string result, string value)
        {
            FileId = fileUid;
            Score = score;
            Test = test;
            Result = result;
            Value = value;
        }

        public static List<SmrLpTest> LookupList(Db db, long fileUid)
        {
            // All test rows for the file, with no ordering set here.
            return LookupList(db, new SqlWhere().And(SmrLpTestTbl.FileIdFK, SqlWhere.Operator.Equal, fileUid));
        }
    }
}
