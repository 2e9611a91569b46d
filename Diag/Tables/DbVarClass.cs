using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// An object stored whole in the report database as one SdVarClass row, serialized; it is
    /// found again by its source name.
    /// </summary>
    public abstract class DbVarClass<T>
    {
        /// <summary>
        /// The assembly file that holds T, stored with the row.
        /// </summary>
        protected abstract string Dll { get; }

        /// <summary>
        /// Name the row is stored and looked up under; by default T's full name.
        /// </summary>
        protected virtual ObjectName Source { get { return DefaultSource; } }

        static ObjectName DefaultSource { get { return new ObjectName(typeof(T).FullName); } }

        /// <summary>
        /// Writes this object as a new row and gives the row's id.
        /// </summary>
        public long Write(Db db, bool useJson = false)
        {
            return new SdVarClass(Dll, this, Source, useJson).Write(db);
        }

        /// <summary>
        /// The object stored under T's name; throws FieldNotFound when there is none.
        /// </summary>
        public static T Lookup(Db db, string exeDir)
        {
            return SdVarClass.Lookup<T>(db, DefaultSource, exeDir);
        }

        /// <summary>
        /// Every object stored under T's name (or a source name that starts with it), in the
        /// order written.
        /// </summary>
        public static List<T> LookupList(Db db, string exeDir)
        {
            var list = new List<T>();
            var where = new SqlWhere().And(SdVarClassTbl.Source, SqlWhere.Operator.Like, DefaultSource.Name + "%");
            foreach (var row in SdVarClass.LookupList(db, where))
            {
                list.Add((T)row.GetObject(exeDir));
            }
            return list;
        }
    }
}
