 using Alvovio.Diag.Framework;
using System;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Item class for set "CurrentUserGroups".
    /// </summary>
    public class CurrentUserGroups : TableRow<CurrentUserGroups, CurrentUserGroupsTbl>
    {
        /// <summary>
        /// SID of the Group
        /// </summary>
        [FieldPropertyAttribute(typeof(CurrentUserGroupsTbl), CurrentUserGroupsTbl.Fields.GroupSID_LTH)]
        public string GroupSID { get; set; }

        /// <summary>
        /// Name of Group's account
        /// </summary>
        [FieldPropertyAttribute(typeof(CurrentUserGroupsTbl), CurrentUserGroupsTbl.Fields.AccountName_LTH)]
        public string AccountName { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CurrentUserGroups()
        {
            // Both columns start as empty strings rather than null, so a default-built row has
            // text values in both fields.
            GroupSID = String.Empty;
            AccountName = String.Empty;
        }

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="groupSid">Group Sid</param>
        /// <param name="accountName">Group Account Name</param>
        public CurrentUserGroups(string groupSid, string accountName)
        {
            // Values are stored as given. Null is not replaced here, unlike in the default
            // constructor.
            GroupSID = groupSid;
            AccountName = accountName;
        }

        /// <summary>
        /// Lookup given SID in CurrentUserGroupsTbl
        /// </summary>
        /// <param name="db">Expected DB object for the Lookup operation</param>
       /// <param name="sid">Expected SID to look for </param>
        public static bool IsSIDPresent(Db db, string sid)
        {
            // The result stays false unless a matching row is found, including when the lookup
            // throws NullReferenceException.
            bool status = false;
            SqlWhere where = new SqlWhere();
            where.And(CurrentUserGroupsTbl.GroupSID_LTH, SqlWhere.Operator.EqualTo, sid);
            try
            {
                // A non-null result from Lookup means at least one row has this GroupSID. The
                // match is by equality on the stored text.
                if (CurrentUserGroups.Lookup(db, where) != null)
                {
                    status = true;
                }
            }
            catch (System.NullReferenceException)
            {
            }
            // False covers both "no such SID" and a lookup that failed with
            // NullReferenceException. Callers cannot tell these two cases apart.
            return status;
        }
    }
}
