/*
 * Wraps a native text setting. TryGetValue reads one such value by path and name through
 * CcValue<CcString> in a single call.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables.Sep;
using Alvovio.Help;
using CcValue = Alvovio.Diag.Os.SepSettings.CcValue;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcString : CcValue
    {
        public override CcDto.CcValueType Type => CcDto.CcValueType.String;

        public string Value { get; }

        public override string AsString => Value;

        /// <summary>
        /// Counts characters, not bytes, and is 0 for a null value.
        /// </summary>
        public override int Len => Value?.Length ?? 0;
        
        /// <summary>
        /// For json deserialization
        /// </summary>
        public CcString()
        {
        }
        
        public CcString(string name, string value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public CcString(global::Alvovio.Diag.Tables.Sep.CcValue ccValue)
        {
            throw new NotSupportedException("Not supported until CcCollect collects all values");
        }

        /// <summary>
        /// Gives null and false when the read fails or throws, and exceptions are reported to the
        /// debug log and database. A successful read can still give null if the native string
        /// pointer is null.
        /// </summary>
        public static bool TryGetValue(Db db, string ccPath, string ccName, out string value)
        {
            try
            {
                using (CcValue<CcString> ccValue = new CcValue<CcString>(ccPath, ccName))
                {
                    if (!ccValue.TryGet(db))
                    {
                        value = null;
                        return false;
                    }
                    value = ccValue.Value.Value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DebugLogAndDb, db);
                value = null;
                return false;
            }

        }
    }
}
