/*
 * Maps one row of SdAutofixTbl to typed properties, with each FieldProperty attribute tying a
 * property to one column. LookupList selects the rows whose stored result equals a given value,
 * and Update writes only the result column back for the row matching AutofixId.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class SdAutofix : TableRow<SdAutofix, SdAutofixTbl>
    {
        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.AutofixId)]
        public string AutofixId { get; set; }

        /// <summary>
        /// Backed by the integer column AutofixResultI, so LookupList casts the enum to int to
        /// compare against it.
        /// </summary>
        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.AutofixResultI)]
        public Reporting.AutofixResult.Type AutofixResult { get; set; }

        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.DataType)]
        public string DataType { get; set; }

        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.DataDll)]
        public string DataDll { get; set; }

        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.AutofixType)]
        public string AutofixType { get; set; }

        [FieldProperty(typeof(SdAutofixTbl), SdAutofixTbl.Fields.AutofixDll)]
        public string AutofixDll { get; set; }

        public static ICollection<SdAutofix> LookupList(Db db, Reporting.AutofixResult.Type result)
        {
            var lookupSql = new Sql<SdAutofixTbl>(db);

            lookupSql.Where = new SqlWhere();
            lookupSql.Where.And(SdAutofixTbl.AutofixResultI, SqlWhere.Operator.eq, (int) result);

            return TableRow<SdAutofix, SdAutofixTbl>.LookupList(lookupSql);
        }

        public void Update(Db db)
        {
            var where = new SqlWhere();
            where.And(SdAutofixTbl.AutofixId, SqlWhere.Operator.eq, AutofixId);

            // Only AutofixResultI is sent. Changes to any other property are not written by this
            // call.
            base.Update(db, new List<Field>() { SdAutofixTbl.AutofixResultI }, where);
        }

    }//End: class SdAutofix
}
