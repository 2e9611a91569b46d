/*
 * Wraps a native 32-bit setting. TryGetValue reads one such value by path and name through
 * CcValue<CcDword> in a single call.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcDword : CcValue
    {
        public override CcDto.CcValueType Type => CcDto.CcValueType.Dword;

        public int Value { get; }
        
        public override string AsString => Value.ToString();

        /// <summary>
        /// Fixed at 4 bytes, the size of an int.
        /// </summary>
        public override int Len => 4;

        /// <summary>
        /// For json deserialization
        /// </summary>
        public CcDword()
        {
        }
        
        public CcDword(string name, int value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Always throws; rows from the settings table cannot be turned back into values.
        /// </summary>
        public CcDword(global::Alvovio.Diag.Tables.Sep.CcValue ccValue)
        {
            throw new NotSupportedException("Not supported until CcCollect collects all values");
        }

        /// <summary>
        /// Gives 0 and false when the read fails or throws, and exceptions are reported to the
        /// debug log and database. Because 0 is also a valid setting, check the return value rather
        /// than the output.
        /// </summary>
        public static bool TryGetValue(Db db, string path, string name, out int value)
        {
            try
            {
                using (CcValue<CcDword> ccValue = new CcValue<CcDword>(path, name))
                {
                    if (!ccValue.TryGet(db))
                    {
                        value = 0;
                        return false;
                    }
                    value = ccValue.Value.Value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DebugLogAndDb, db);
                value = 0;
                return false;
            }

        }
    }
}
