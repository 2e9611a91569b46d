/*
 * Holds the user's free-text details for a report in a five-column table. CustomerInfo maps each
 * property to its column and lets callers read a value by kind. Its Write deletes every stored row
 * before inserting its own, so the table keeps only the latest row.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// What the user tells about themselves and the case when saving or uploading a report; one
    /// row per report.
    /// </summary>
    public class CustomerInfoTbl : Table
    {
        private const string _tableName = "CustomerInfoTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Company_LTH,
            [FieldEnum(FieldType.String)]
            Case_LTH,
            [FieldEnum(FieldType.String)]
            Contact_LTH,
            [FieldEnum(FieldType.String)]
            Issue_LTH,
        }
    }

    public class CustomerInfo : TableRow<CustomerInfo, CustomerInfoTbl>
    {
        /// <summary>
        /// Each kind corresponds to one property and one column.
        /// </summary>
        public enum CustomerInfoType { Name, Company, Case, Contact, Issue }

        [FieldProperty(typeof(CustomerInfoTbl), CustomerInfoTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(CustomerInfoTbl), CustomerInfoTbl.Fields.Company_LTH)]
        public string Company { get; set; }

        [FieldProperty(typeof(CustomerInfoTbl), CustomerInfoTbl.Fields.Case_LTH)]
        public string Case { get; set; }

        [FieldProperty(typeof(CustomerInfoTbl), CustomerInfoTbl.Fields.Contact_LTH)]
        public string Contact { get; set; }

        [FieldProperty(typeof(CustomerInfoTbl), CustomerInfoTbl.Fields.Issue_LTH)]
        public string Issue { get; set; }

        /// <summary>
        /// The value of one kind of information.
        /// </summary>
        public string this[CustomerInfoType type]
        {
            get
            {
                // Any value other than the first four kinds, including an out-of-range cast, falls
                // to Issue.
                switch (type)
                {
                    case CustomerInfoType.Name: return Name;
                    case CustomerInfoType.Company: return Company;
                    case CustomerInfoType.Case: return Case;
                    case CustomerInfoType.Contact: return Contact;
                    default: return Issue;
                }
            }
        }

        /// <summary>
        /// Stores this as the report's customer information, replacing what was there.
        /// </summary>
        public new long Write(Db db)
        {
            // The delete runs before the insert. Because it throws on failure, a failed delete
            // stops base.Write from running. Because Write is declared with new, calling it
            // through a base-type reference skips this delete.
            using (var sql = new Sql<CustomerInfoTbl>(db))
            {
                sql.Delete(DbException.Throw.Yes);
            }
            return base.Write(db);
        }
    }
}
