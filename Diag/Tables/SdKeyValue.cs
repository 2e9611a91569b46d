using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// This class stores key values pairs that the powershell scripts pull out from 
    /// diag output and then our analytics can pull the eplicit difference.
    /// </summary>
    public class SdKeyValue : Framework.TableRow<SdKeyValue, SdKeyValueTbl>
    {
        /// <summary>
        /// product this belongs too
        /// </summary>
        [Framework.FieldProperty(typeof(SdKeyValueTbl), SdKeyValueTbl.Fields.Product)]
        public string Product { get; set; }

        /// <summary>
        /// helps organize the values too
        /// </summary>
        [Framework.FieldProperty(typeof(SdKeyValueTbl), SdKeyValueTbl.Fields.LookupName)]
        public string LookupName { get; set; }

        /// <summary>
        /// this is the key that holds the value
        /// </summary>
        [Framework.FieldProperty(typeof(SdKeyValueTbl), SdKeyValueTbl.Fields.Key)]
        public string Key { get; set; }

        /// <summary>
        /// this is the value of the key value pair
        /// </summary>
        [Framework.FieldProperty(typeof(SdKeyValueTbl), SdKeyValueTbl.Fields.Value)]
        public string Value { get; set; }

        /// <summary>
        /// use if we identify a bad value that should be called out - not filled properly, won't occur, etc....
        /// </summary>
        [Framework.FieldProperty(typeof(SdKeyValueTbl), SdKeyValueTbl.Fields.StatusI, SdKeyValueTbl.Fields.Status_LTH)]
        public SdKeyValueTbl.Status Status { get; set; }

        /// <summary>
        /// The parameterless constructor is kept for the row mapping.
        /// </summary>
        public SdKeyValue()
        {
        }
        
        /// <summary>
        /// If no status is given, the pair is recorded as Information rather than Ok.
        /// </summary>
        public SdKeyValue(string product, string lookup, string key, string value, Tables.SdKeyValueTbl.Status status = Tables.SdKeyValueTbl.Status.Information)
        {
            Product = product;
            LookupName = lookup;
            Key = key;
            Value = value;
            Status = status;
        }

        /// <summary>
        /// Both Product and LookupName must match exactly. Passing null for either may match
        /// nothing, depending on how SqlWhere handles null.
        /// </summary>
        public static ICollection<SdKeyValue> LookupList(Framework.Db db, String prod, String lookup)
        {
            Framework.SqlWhere where = new Framework.SqlWhere();
            where.And(SdKeyValueTbl.Product, Framework.SqlWhere.Operator.Equal, prod);
            where.And(SdKeyValueTbl.LookupName, Framework.SqlWhere.Operator.Equal, lookup);
            return LookupList(db, where);   
        }
    }
}
