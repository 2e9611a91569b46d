/*
 * Treats a native 64-bit setting as a Windows file time, counted in 100-nanosecond ticks, and
 * exposes it as a DateTime.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Os.SepSettings
{
    public class CcFileTime : CcULong
    {
        /// <summary>
        /// FromFileTime yields local time. Values above long.MaxValue turn negative in the cast and
        /// throw.
        /// </summary>
        public DateTime AsDateTime => DateTime.FromFileTime((long)Value);

        public override string AsString
        {
            get
            {
                // Converted back to UTC and formatted as "yyyy-MM-dd HH:mm:ssZ", so the text does
                // not depend on the machine's time zone.
                DateTime dateTime = AsDateTime;
                dateTime = dateTime.ToUniversalTime();
                string s = dateTime.ToString("u");
                return s;
            }
        }

        /// <summary>
        /// For json deserialization
        /// </summary>
        public CcFileTime()
        {
        }
        
        public CcFileTime(string name, ulong value) : base(name, value)
        {
        }

        /// <summary>
        /// Failure or any exception gives DateTime.MinValue and false. An out-of-range file time
        /// also lands here, because AsDateTime is read inside the try.
        /// </summary>
        public static bool TryGetValue(Db db, string path, string name, out DateTime value)
        {
            try
            {
                using (CcValue<CcFileTime> ccValue = new CcValue<CcFileTime>(path, name))
                {
                    if (!ccValue.TryGet(db))
                    {
                        value = DateTime.MinValue;
                        return false;
                    }
                    value = ccValue.Value.AsDateTime;
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DebugLogAndDb, db);
                value = DateTime.MinValue;
                return false;
            }
        }
    }
}
