/*
 * Base for file and directory records. It holds the columns both tables share, and ReadCommon
 * fills them from a DataRow at a given offset. ToLong, ToBool, ToStr and ToDate turn loosely typed
 * cell values into plain values without throwing on null or DBNull, and FileVersion uses them too.
 * Parent and Wow64Parent are loaded on first use by uid through DirectoryInfo.Lookup and then
 * cached, and a setter can supply them directly. Subclasses supply NativePath.
 */
using System;
using System.Data;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// What files and directories share: the row of FsFiles or FsDirectories that FileInfoCollector
    /// wrote. Rows are read by position, in the column order of FileUtils and DirUtils.
    /// </summary>
    public abstract class FsObject : IFsObject
    {
        /// <summary>
        /// May be null. Then Parent and Wow64Parent never query and return only what was set.
        /// </summary>
        protected readonly Db _Db;
        IDirectoryInfo _Parent;
        IDirectoryInfo _Wow64Parent;

        public long UID { get; protected set; }
        public long ParentUID { get; protected set; }
        public long Wow64ParentUID { get; protected set; }
        public string Name { get; protected set; }
        public string ShortName { get; protected set; }
        public DateTime TimeCreated { get; protected set; }
        public DateTime TimeAccessed { get; protected set; }
        public DateTime TimeModified { get; protected set; }
        public bool Exists { get; protected set; }
        public long Error { get; protected set; }
        public FileAttributes Attributes { get; protected set; }
        public uint ReparseTag { get; protected set; }
        /// <summary>
        /// Any nonzero code, negative included, counts as an error.
        /// </summary>
        public bool IsError { get { return Error != 0; } }
        public bool HasPermissions { get; set; }
        public abstract string NativePath { get; }

        protected FsObject(Db db)
        {
            _Db = db;
        }

        /// <summary>
        /// Reads the twelve columns both tables start with, from offset on.
        /// </summary>
        protected void ReadCommon(DataRow row, int offset)
        {
            // The twelve columns follow a fixed order from offset. With offset 0, UID is column 0
            // and Error is column 11.
            UID = ToLong(row[offset]);
            ParentUID = ToLong(row[offset + 1]);
            Wow64ParentUID = ToLong(row[offset + 2]);
            Name = ToStr(row[offset + 3]);
            ShortName = ToStr(row[offset + 4]);
            TimeCreated = ToDate(row[offset + 5]);
            TimeAccessed = ToDate(row[offset + 6]);
            TimeModified = ToDate(row[offset + 7]);
            Attributes = (FileAttributes)ToLong(row[offset + 8]);
            ReparseTag = (uint)ToLong(row[offset + 9]);
            Exists = ToBool(row[offset + 10]);
            Error = ToLong(row[offset + 11]);
        }

        /// <summary>
        /// The parent directory, read from the database when first asked for.
        /// </summary>
        public IDirectoryInfo Parent
        {
            get
            {
                // The lookup runs only while the cache is null, so a lookup that returned null is
                // tried again on the next get. A ParentUID of 0 means no parent and is never
                // looked up.
                if (_Parent == null && ParentUID != 0 && _Db != null)
                    _Parent = DirectoryInfo.Lookup(_Db, ParentUID);
                return _Parent;
            }
            // Setting null clears the cache, so the next get looks the parent up again.
            set { _Parent = value; }
        }

        public IDirectoryInfo Wow64Parent
        {
            get
            {
                if (_Wow64Parent == null && Wow64ParentUID != 0 && _Db != null)
                    _Wow64Parent = DirectoryInfo.Lookup(_Db, Wow64ParentUID);
                return _Wow64Parent;
            }
            set { _Wow64Parent = value; }
        }

        /// <summary>
        /// True for an object that was found on disk.
        /// </summary>
        public static bool IsPresent(IFsObject fsObject)
        {
            // A null object counts as not present instead of throwing.
            return fsObject != null && fsObject.Exists;
        }

        internal static long ToLong(object value)
        {
            if (value == null || value is DBNull) return 0;
            // A bool maps to 1 or 0, which lets ToBool call this for values of any type.
            if (value is bool) return (bool)value ? 1 : 0;
            string s = value as string;
            if (s != null)
            {
                long l;
                // A string that is not a whole number, such as "12.5" or "abc", gives 0 instead of
                // throwing.
                return long.TryParse(s, out l) ? l : 0;
            }
            // Other types go through Convert.ToInt64, which rounds doubles to the nearest whole
            // number (halves to even) and throws for values out of range or types it cannot
            // convert.
            return Convert.ToInt64(value);
        }

        internal static bool ToBool(object value)
        {
            if (value == null || value is DBNull) return false;
            if (value is bool) return (bool)value;
            string s = value as string;
            if (s != null)
            {
                bool b;
                // A string other than "true" or "false" (any case) falls through to ToLong, so "1"
                // gives true and "abc" gives false because it parses to 0.
                if (bool.TryParse(s, out b)) return b;
            }
            return ToLong(value) != 0;
        }

        internal static string ToStr(object value)
        {
            return value == null || value is DBNull ? string.Empty : value.ToString();
        }

        internal static DateTime ToDate(object value)
        {
            if (value is DateTime) return (DateTime)value;
            DateTime d;
            string s = ToStr(value);
            // Parsing uses the invariant culture, so the result does not depend on the machine's
            // locale. Null, DBNull, empty and unparsable values all give DateTime.MinValue.
            return DateTime.TryParse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ? d : DateTime.MinValue;
        }
    }
}
