/*
 * Wraps a native binary setting as a byte array. TryGetValue reads one such value by path and name
 * through CcValue<CcBinary> in a single call.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcBinary : CcValue
    {
        public override CcDto.CcValueType Type => CcDto.CcValueType.Binary;

        public byte[] Value { get; }

        /// <summary>
        /// Converts binary to a base64 string
        /// </summary>
        public override string AsString => Convert.ToBase64String(Value);

        /// <summary>
        /// A null Value gives 0 here, while AsString would throw on it, because
        /// Convert.ToBase64String rejects a null array.
        /// </summary>
        public override int Len => Value?.Length ?? 0;
        
        /// <summary>
        /// For json deserialization
        /// </summary>
        public CcBinary()
        {
        }

        public CcBinary(string name, byte[] value) : base(name)
        {
            Value = value;
        }

        /// <summary>
        /// Always throws; a value cannot be built from a stored table row.
        /// </summary>
        public CcBinary(global::Alvovio.Diag.Tables.Sep.CcValue ccValue)
        {
            throw new NotSupportedException("Not supported until CcCollect collects all values");
        }

        /// <summary>
        /// Returns false with a null array when the native read fails. Any exception inside,
        /// including one from reading the result, is reported to the debug log and database and
        /// also yields false.
        /// </summary>
        public static bool TryGetValue(Db db, string path, string name, out byte[] value)
        {
            try
            {
                using (CcValue<CcBinary> ccValue = new CcValue<CcBinary>(path, name))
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
