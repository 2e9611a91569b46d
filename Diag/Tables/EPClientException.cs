/*
 * Maps one row of EPClientExceptionTbl to properties and answers yes/no questions about whether a
 * matching exception row exists. Each property's FieldProperty attribute ties it to a column of
 * EPClientExceptionTbl, and Source is tied to both the integer and the string column of its enum.
 * The three static checks share the same first steps. Each builds a SqlWhere that compares
 * ExpandedValue and a type string formed from the caller's type. Each then adds a different
 * ExcludeSubdirectories condition (none, equal to "1", not equal to "1") and turns the outcome of
 * Lookup into a boolean.
 */
using System;
using System.Data.Sql;
using System.Linq;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EPClientException : TableRow<EPClientException, EPClientExceptionTbl>
    {
        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ExceptionType_LTH)]
        public string ExceptionType { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ExcludeSubdirectories_LTH)]
        public string ExcludeSubdirectories { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ExtensionList_LTH)]
        public string ExtensionList { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.FirstAction_LTH)]
        public string FirstAction { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.Owner_LTH)]
        public string Owner { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ProtectionTechnology_LTH)]
        public string ProtectionTechnology { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ScanCategories_LTH)]
        public string ScanCategories { get; set; }

        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.SecondAction_LTH)]
        public string SecondAction { get; set; }
            
        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.Value_LTH)]
        public string Value { get; set; }
            
        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.ExpandedValue_LTH)]
        public string ExpandedValue { get; set; }

        /// <summary>
        /// Source is bound to two columns rather than one: SourceI_LTH is the integer column of the
        /// pair and Source_LTH the string column.
        /// </summary>
        [FieldProperty(typeof(EPClientExceptionTbl), EPClientExceptionTbl.Fields.SourceI_LTH, EPClientExceptionTbl.Fields.Source_LTH)]
        public Alvovio.Diag.Tables.EPClientExceptionTbl.Source Source { get; set; }

        /// <summary>
        /// Every text property starts as an empty string rather than null, and Source starts as
        /// Admin, which is also the enum's value 0.
        /// </summary>
        public EPClientException()
        {
            this.ExceptionType = string.Empty;
            this.ExcludeSubdirectories = string.Empty;
            this.ExtensionList = string.Empty;
            this.FirstAction = string.Empty;
            this.Name = string.Empty;
            this.Owner = string.Empty;
            this.ProtectionTechnology = string.Empty;
            this.ScanCategories = string.Empty;
            this.SecondAction = string.Empty;
            this.Value = string.Empty;
            this.ExpandedValue = string.Empty;
            this.Source = EPClientExceptionTbl.Source.Admin;
        }

        /// <summary>
        /// Matches rows whose ExpandedValue is Like toCheckValue and whose ExceptionType is Like
        /// the prefixed type, with no condition on ExcludeSubdirectories. For toCheckType "Folder"
        /// the type compared is "GlobalExceptionFolder". The answer is true when Lookup returns and
        /// false when it throws. The row it returns is dropped, and any exception, whatever its
        /// cause, becomes false.
        /// </summary>
        public static bool IsDirectMatch(Db db, string toCheckValue, string toCheckType)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(EPClientExceptionTbl.ExpandedValue_LTH, SqlWhere.Operator.Like, toCheckValue);
            string exceptionType = "GlobalException" + toCheckType;
            whereClause.And(EPClientExceptionTbl.ExceptionType_LTH, SqlWhere.Operator.Like, exceptionType);

            try
            {
                Lookup(db, whereClause);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds to IsDirectMatch's two Like conditions the requirement that ExcludeSubdirectories
        /// equals "1". That column is declared as a string, so the comparison is against the text
        /// "1", not a number.
        /// </summary>
        public static bool IsContainedMatch(Db db, string toCheckValue, string toCheckType)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(EPClientExceptionTbl.ExpandedValue_LTH, SqlWhere.Operator.Like, toCheckValue);
            string exceptionType = "GlobalException" + toCheckType;
            whereClause.And(EPClientExceptionTbl.ExceptionType_LTH, SqlWhere.Operator.Like, exceptionType);
            whereClause.And(EPClientExceptionTbl.ExcludeSubdirectories_LTH, SqlWhere.Operator.Equals, "1");

            try
            {
                Lookup(db, whereClause);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same two Like conditions as the other checks, but ExcludeSubdirectories must differ from
        /// "1". An empty value, which the constructor gives every new row, satisfies this
        /// condition.
        /// </summary>
        public static bool IsContainedMisMatch(Db db, string toCheckValue, string toCheckType)
        {
            SqlWhere whereClause = new SqlWhere();
            whereClause.And(EPClientExceptionTbl.ExpandedValue_LTH, SqlWhere.Operator.Like, toCheckValue);
            string exceptionType = "GlobalException" + toCheckType;
            whereClause.And(EPClientExceptionTbl.ExceptionType_LTH, SqlWhere.Operator.Like, exceptionType);
            whereClause.And(EPClientExceptionTbl.ExcludeSubdirectories_LTH, SqlWhere.Operator.NotEquals, "1");

            try
            {
                Lookup(db, whereClause);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
