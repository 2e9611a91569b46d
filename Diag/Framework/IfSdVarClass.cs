/*
 * A condition that reads a dotted property path from the SdVarClass named by Source, through
 * Lib.SdVarClassProperty. It is true only when the value found equals the boxed EqualTo boolean. A
 * null value or any exception gives false.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class IfSdVarClass : IConditional
    {
        public string PropertyName { get; set; }
        public string Source { get; set; }
        public bool EqualTo { get; set; }

        public bool IsCondition()
        {
            try
            {
                using (DbLang db = App.Current.Sdb.OpenDbLang())
                {
                    object value = Lib.SdVarClassProperty(db, Source, PropertyName);
                    if (value == null)
                        return false;
                    return value.Equals(EqualTo);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
