/*
 * Wraps a native unsigned 64-bit setting and is also the base of CcFileTime. TryGetValue reads one
 * such value through CcValue<CcULong> in a single call.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcULong : CcValue
    {
        public override CcDto.CcValueType Type => CcDto.CcValueType.ULong;
        public ulong Value { get; }

        /// <summary>
        /// Plain decimal text; CcFileTime overrides this to give a date.
        /// </summary>
        public override string AsString => Value.ToString();

        /// <summary>
        /// Fixed at 8 bytes, the size of a ulong.
        /// </summary>
        public override int Len => 8;

        /// <summary>
        /// For json deserialization
        /// </summary>
        public CcULong()
        {
        }

        public CcULong(string name, ulong value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public CcULong(global::Alvovio.Diag.Tables.Sep.CcValue ccValue)
        {
            throw new NotSupportedException("Not supported until CcCollect collects all values");
        }

        /// <summary>
        /// Gives 0 and false when the read fails or throws, and exceptions are reported to the
        /// debug log and database. Only the return value tells a failure apart from a stored 0.
        /// </summary>
        public static bool TryGetValue(Db db,
            string ccPath,
            string ccName,
            out ulong value)
        {
            try
            {
                using (CcValue<CcULong> ccValue = new CcValue<CcULong>(ccPath, ccName))
                {
                    if (!ccValue.TryGet(db))
                    {
                        value = ulong.MinValue;
                        return false;
                    }
                    value = ccValue.Value.Value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DebugLogAndDb, db);
                value = ulong.MinValue;
                return false;
            }

        }
    }
}
