/*
 * Resolves a dotted property path such as "A.B" against the SdVarClass looked up for source. Each
 * segment is read as a public property by reflection, in turn. A missing property or a null value
 * at any step returns null.
 */
using System;
using System.Linq;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Framework
{
    internal class Lib
    {
        internal static object SdVarClassProperty(Db db, string source, string propertyName)
        {
            object value = SdVarClass.Lookup(db, new ObjectName(source), App.Current.ExecutionDir);
            foreach (string subProperty in propertyName.Split(new char[] { '.' }))
            {
                System.Reflection.PropertyInfo pi = value.GetType().GetProperty(subProperty);
                if (pi == null)
                    return null;
                value = pi.GetValue(value, null);
                if (value == null)
                    return null;
            }

            return value;
        }
    }
}
