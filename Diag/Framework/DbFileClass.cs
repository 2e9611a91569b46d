using System;
using System.IO;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// A report database file: the working copy in temp that every OpenDb opens, the file it was
    /// read from, and the creation settings stored in it.
    /// </summary>
    public class DbFile : IDisposable
    {
        private readonly bool _IsDeletedOnDispose;
        private DbFileSetting _Settings;

        /// <summary>
        /// Translations read through OpenDbLang; they belong to the current file.
        /// </summary>
        protected readonly CacheTable<string, string> _langdb_cache = new CacheTable<string, string>(200);

        public DbFile(bool isDeletedOnDispose)
        {
            _IsDeletedOnDispose = isDeletedOnDispose;
        }

        public string FileNameInTemp { get; protected set; }
        public string FileNameOriginal { get; protected set; }
        protected bool IsReadOnly { get; set; }
        public bool IsDirty { get; set; }

        /// <summary>
        /// Read from the file the first time they are asked for after the file changed.
        /// </summary>
        public DbFileSetting Settings
        {
            get
            {
                if (_Settings == null)
                {
                    var settings = new DbFileSetting();
                    try
                    {
                        using (Db db = OpenDb(new ObjectName(this)))
                        {
                            settings.Lookup(db);
                        }
                    }
                    catch
                    {
                    }
                    _Settings = settings;
                }
                return _Settings;
            }
        }

        /// <summary>
        /// Takes the file at path as this report database, writable, with no original file.
        /// </summary>
        protected void Write(string path)
        {
            FileNameInTemp = path;
            FileNameOriginal = string.Empty;
            IsReadOnly = false;
            _Settings = null;
        }

        /// <summary>
        /// Reads a report beside the current one: its copy in temp, read-only, named by the file
        /// it came from.
        /// </summary>
        public void ReadAsSecondary(string fileNameInTemp, string fileNameOriginal, ObjectName source = null)
        {
            FileNameInTemp = fileNameInTemp;
            FileNameOriginal = fileNameOriginal;
            IsReadOnly = true;
            _langdb_cache.Clear();
            _Settings = new DbFileSetting();
            using (Db db = OpenDb(source ?? new ObjectName(this)))
            {
                _Settings.Lookup(db);
            }
        }

        public Db OpenDb()
        {
            return OpenDb(ObjectName.ParentMethod);
        }

        public Db OpenDb(ObjectName source)
        {
            return new Db(FileNameInTemp, source, IsReadOnly);
        }

        /// <summary>
        /// The language strings held in the report database itself.
        /// </summary>
        public DbLang OpenDbLang()
        {
            return new DbLang(FileNameInTemp, ObjectName.ParentMethod, true, _langdb_cache);
        }

        /// <summary>
        /// Closes every open handle on file; the sources that still held it are pinged.
        /// </summary>
        public void ForceClose(string file, bool isWriteToDb)
        {
            var opens = Db.ForceClose(file, isWriteToDb);
            if (opens.Count > 0)
            {
                DbOpensWhenSave.SendPing(opens);
            }
        }

        public void Dispose()
        {
            if (_IsDeletedOnDispose && !string.IsNullOrEmpty(FileNameInTemp))
            {
                Db.ForceClose(FileNameInTemp);
                try
                {
                    File.Delete(FileNameInTemp);
                }
                catch
                {
                }
            }
        }
    }
}
