using System.Collections.Generic;
using System.Linq;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
	// CONSIDER: This is somewhat related to SdVarClass.
	
    /// <summary>
    /// Summary description for SdVar.
    /// </summary>
    public class SdVar : TableRow<SdVar, SdVarTbl>
    {
        [FieldProperty(typeof(SdVarTbl), SdVarTbl.Fields.Name)]
        public string Name { get; set; }

        [FieldProperty(typeof(SdVarTbl), SdVarTbl.Fields.Value)]
        public string Value { get; set; }

        [FieldProperty(typeof(SdVarTbl), SdVarTbl.Fields.VarTypeI, SdVarTbl.Fields.VarTypeStr)]
        public SdVarTbl.VarType VarType { get; set; }

        [FieldProperty(typeof(SdVarTbl), SdVarTbl.Fields.Source)]
        public string Source { get; set; }

        /// <summary>
        /// Read the value from the database directly; throws if the value doesn't exist.
        /// </summary>
        public static T Get<T>(Db db, string name, SdVarTbl.VarType varType)
        {
            Sql sql = new Sql(db, SdVarTbl.ToString());
            sql.AddField(SdVarTbl.Value);
            sql.Where.And(SdVarTbl.Name, SqlWhere.Operator.EQUALS, name);
            sql.Where.And(SdVarTbl.VarTypeI, SqlWhere.Operator.EQUALS, (int) varType);

            SdVar rec = Lookup(sql);

			var returnVal = SdConvert.ChangeType<T>(rec.Value);

            return returnVal;
        }

        /// <summary>
        /// Any failure returns the default, whether the row is missing, the conversion fails or the
        /// database throws.
        /// </summary>
        public static T Get<T>(Db db, string name, SdVarTbl.VarType varType, T defaultValue)
        {
			try { return Get<T>(db, name, varType); }
            catch { return defaultValue; }
        }

        /// <summary>
        /// The read serves only as an existence check. When it throws FieldNotFound a new row is
        /// written, and any other exception propagates.
        /// </summary>
        public void Save(Db db)
        {
            try
            {
				var returnVal = Get<string>(db, Name, VarType);

				// The update matches on Name and type, so it rewrites only the row with this
				// name and type.
				Update(db,
					new List<Field>()
					{
						SdVarTbl.Value,
						SdVarTbl.Source,
						SdVarTbl.VarTypeI,
						SdVarTbl.VarTypeStr
					},
					new SqlWhere().And<string>(SdVarTbl.Name,
											SqlWhere.Operator.EQUALS, Name)
						.And(SdVarTbl.VarTypeI, SqlWhere.Operator.EQUALS, (int) VarType));
            }
            catch (FieldNotFound)
            {
                Write(db);
            }
        }
	}
}
