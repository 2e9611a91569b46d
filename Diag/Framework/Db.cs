using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Each instance gets its own guid and is registered in OpenConnections while open, so two Db
	/// objects on one file count as two opens.
	/// </summary>
	public class Db : CommonDb, IDisposable
	{
        // the currently open Db's are not opened exclusively.
		public static Help.IDbFactory DbFactory;

		/// <summary>
		/// File.Exists is false for this name, so opening it needs IsFileCheckedOnOpen set to false
		/// first.
		/// </summary>
		public const string InMemory = ":memory:";

		public bool IsDisposed { get; private set; }

        /// <summary>
		/// determines the SdVersion through the Db's registry
		/// </summary>
		SdVersion LookupDbVersion()
		{
			// Any failure reading or parsing Version.Sd leaves _DbVersion unchanged, so DbVersion
			// can be null but this never throws.
			try
			{
				string version = DbVar.Get<string>(this, "Version.Sd", null);
				if (version != null)
					_DbVersion = new SdVersion(SdVersion.Type.Sd, version);
			}
			catch (Exception)
			{
			}
			return _DbVersion;
		}

		public string FileName { get; private set; }

		/// <summary>
		/// When true, Open fails on a path that does not exist instead of going on to open it.
		/// </summary>
		public bool IsFileCheckedOnOpen { private get; set; }

		public SdVersion DbVersion
		{
			// Only a successful lookup is cached; while it stays null, every read queries the
			// registry again.
			get { return _DbVersion ?? LookupDbVersion(); }
		}

        /// <summary>
        /// True only on instances filled by CopyFrom; Dispose then leaves the shared connection
        /// open and the registration alone.
        /// </summary>
        private bool _IsUsingConnection = false;
        private string _Guid;
        private string _DbFileName;
		private SdVersion _DbVersion;

        public Db() : base(DbFactory)
        { 
            // should routinely define a source, but for *empty* Db's, a random collection of stuff are looked at before a source is defined, so allow it
            IsFileCheckedOnOpen = true;
            // Created before any Open, so Dispose can always pass it to Remove; removing a guid
            // that was never added does nothing.
            _Guid = SdGuid.Guid();
        }

		public Db(ObjectName source)
            : base(DbFactory, source)
		{
           // should routinely define a source, but for *empty* Db's, a random collection of stuff are looked at before a source is defined, so allow it
           IsFileCheckedOnOpen = true;
           _Guid = SdGuid.Guid();
		}

		/// <summary>
		/// Opens a Db
		/// </summary>
		/// <param name="fileName">Full path of the Db file</param>
		/// <param name="source">The source refrenced for the purpose of this instance</param>
		/// <param name="read_only">Opens Db as read only</param>
		/// <param name="throwExceptionIfError">When true, it will throw a DbException if there is an issue parsing the fileName</param>
		public Db(string fileName, ObjectName source, bool read_only = false, bool throwExceptionIfError = true)
			: this(source)
		{
			// With throwExceptionIfError false, a failed open leaves a constructed instance that
			// is not open, and nothing is thrown.
			Open(fileName, read_only, throwExceptionIfError);
		}

		/// <summary>
		/// Closes a Db regardless of where any instances of it are located, will return a list of the source names that are closed
		/// </summary>
		/// <param name="fileName">Full path of the Db you want to close</param>
		/// <param name="isWriteToDb"></param>
        public static List<string> ForceClose(string fileName, bool isWriteToDb = false)
		{
            // Matches are collected before any close, because Close removes entries from DbList
            // and changing a dictionary during foreach throws.
            var toClose = new List<Db>();
            // Filled only when isWriteToDb is true; otherwise the returned list is empty.
            var sourceNames = new List<string>();

            foreach(var pair in OpenConnections.Instance.DbList)
            {
                var db = pair.Value;
                // Plain string compare ignoring case: a relative and a full path to the same file
                // do not match.
                if (db.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    toClose.Add(db);
                }
            }

            foreach(var db in toClose)
            {
                if (isWriteToDb)
                {
                    sourceNames.Add(db.Source.Name);
                    try
                    {
                        // Runs before the insert so the record is not part of a transaction that
                        // is then discarded; any error is ignored so the close still happens.
                        db.ExecuteNonScalar("ROLLBACK TRANSACTION", false);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    // Quotes in the source name are doubled so it stays inside the literal; a null
                    // name is stored as empty, and the flag is stored as "True" or "False".
                    string sql = string.Format("Insert into DbOpenAtCloseTbl (Source,UsingAnotherConnection) VALUES ('{0}','{1}')", (db.Source.Name ?? "").Replace("'", "''"), db._IsUsingConnection.ToString());
                    try
                    {
                        db.ExecuteNonScalar(sql, false);
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                } 

                // For an instance filled by CopyFrom this only marks it disposed; the connection
                // stays open.
                db.Close();
            }

            return sourceNames;
		}

		/// <summary>
		/// Looks up how many times the Db is already open
		/// </summary>
		/// <param name="fileName">Full path of the Db path to check for</param>
		/// <returns>The return value is the number of the times the Db file is open</returns>
		public static int NumberOfMultipleOpens(string fileName)
		{
			int count = 0;

		    var dict = OpenConnections.Instance.DbList;
		    // Same lock as Add and Remove, so the count is not taken while the dictionary is
		    // changing.
		    lock (dict)
		    {
		        foreach (var entry in OpenConnections.Instance.DbList)
		        {
		            if (entry.Value.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
		            {
		                count++;
		            }
		        }
		    }

		    return count;
		}

		public void Dispose()
		{
			Dispose(true);

			if (IsDisposed)
			{
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Only the first call does work; later calls just keep IsDisposed true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// An instance of DB in a using-connection should not be disposed directly.
			if (!IsDisposed && !_IsUsingConnection)
			{
				base.Close();
                OpenConnections.Instance.Remove(_Guid);
			}

			IsDisposed = true;
		}

		~Db()
		{
            // An instance still registered in OpenConnections is reachable from the static list,
            // so this runs only after it has been removed or if it was never registered.
            this.Dispose(false);
        }

		/// <summary>
		/// Opens a Db, under the same source Name that was set off the bat
		/// </summary>
		/// <param name="fileName">Full path of the Db file</param>
		/// <param name="read_only">Opens Db as read only</param>
		/// <param name="throwExceptionIfError">When true, it will throw a DbException if there is an issue parsing the fileName</param>
		public void Open(string fileName, bool read_only = false, bool throwExceptionIfError = true)
		{
			// Stays set even if the open fails, so error messages and a later Open use this path.
			FileName = fileName;
            Open(read_only, throwExceptionIfError);
		}

		/// <summary>
		/// Opens a Db, using the setting when you first called it.
		/// </summary>
		/// <param name="read_only">Opens Db as read only</param>
		/// <param name="throwExceptionIfError">When true, it will throw a DbException if there is an issue parsing the fileName</param>
		public override void Open(bool read_only = false, bool throwExceptionIfError = true)
		{
			try
			{
				// check for file not present and it always seems to come up new
				if (IsFileCheckedOnOpen && !File.Exists(FileName))
				{
                    // With throwExceptionIfError false, Open returns here with the instance
                    // neither opened nor disposed.
                    var err = "Error File not present: " + FileName;
                    DebugLog.Current.Write("Db.Open", DebugLog.EntryType.Error, err);
					if(throwExceptionIfError)
						throw new DbException(err);   
					return;
				}

				// Assigned on every open, so changing FileName and reopening targets the new file.
				DataSource = FileName;
				// Only this namespace's DbException is caught below; other exceptions, including
				// other System.Data.Common.DbException types, pass through whatever
				// throwExceptionIfError says.
				base.Open(read_only, true);
                // Registered only after the base open succeeds; a second Open of the same instance
                // hits a duplicate key, which Add swallows, keeping one entry.
                OpenConnections.Instance.Add(this, _Guid);
                _DbFileName = Path.GetFileName(FileName);
			}
			catch (DbException ex)
			{
                DebugLog.Current.Write("Db.Open", DebugLog.EntryType.Exception, string.Format("File: {0}, DbException: {1}", FileName, ex.ToString()));
                // Disposes the instance, which also removes its guid if Add had already run.
                this.Close();
				if (throwExceptionIfError)
					throw new DbException(FileName, ex);
			}
		}

		/// <summary>
		/// A null argument is allowed and ignored.
		/// </summary>
		public static void Close(Db db)
		{
			if (db != null)
				db.Dispose();
		}

		public void Close()
		{
			Dispose();
		}

        /// <summary>
        /// An unknown minimum or an unreadable database version never blocks; an equal version
        /// passes.
        /// </summary>
        public bool CheckVersion(SdVersion min_version)
        {
            if (min_version == null)
                return true;
            if (DbVersion == null)
                return true;
            return (DbVersion.CompareTo(min_version) >= 0);
        }

        /// <summary>
        /// Makes this instance a second handle on db's connection, so disposing it must not close
        /// what db owns.
        /// </summary>
        internal void CopyFrom(Db db)
        {
            // Set before base.CopyFrom, so even if that throws, disposing this instance does not
            // close db's connection.
            _IsUsingConnection = true;
            _DbFileName = db._DbFileName;
            this.FileName = db.FileName;
            this.IsFileCheckedOnOpen = db.IsFileCheckedOnOpen;

            base.CopyFrom(db, DbFactory);
        }
    }

	/// <summary>
	/// Deriving from the framework type lets callers that catch System.Data.Common.DbException
	/// catch this one too.
	/// </summary>
	public class DbException : System.Data.Common.DbException
	{
		/// <summary>
		/// Passed to calls such as Sql.Insert to choose whether a failure throws.
		/// </summary>
		public enum Throw
		{
			No = 0,
			Yes = 1,
			Always = Yes,
			ALWAYS = Yes,
			Exception = Yes,
			// Names of their own; like every value but No, they throw.
			BugReport = 2,
			Sdr = 3
		}

		public DbException() : base()
		{
		}

		public DbException(string message) : base(message)
		{		
		}

        public DbException(string message, Exception ex)
            : base(message, ex)
		{
		}

		/// <summary>
		/// Creates a new DbException object with the specified string and int.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="errorCode"></param>
        public DbException(string message, int errorCode)
            : base(message, errorCode)
        {
        }
	}

	public class DbLog
	{
		public enum EntryType
		{
			Exception = 0,
			PluginLoad = 1,
			Rebooting = 2,
			ReturnFromReboot = 3,
			Info = 4,
			Error = 5,
			Warning = 6,
			Acquit = 7
		}

		/// <summary>
		/// Writes one row per call; insert failures are not thrown.
		/// </summary>
		public static void Entry(Db db, EntryType type, ObjectName source, string message)
		{
            using (Sql sql = new Sql(db, "SdCmdLogTbl"))
            {
                // Local time, not UTC.
                sql.AddField("Time_LTH", new FieldValue(DateTime.Now, false));
                // The type is stored as both number and name; the numbers are fixed by the
                // explicit enum values, the names change if a member is renamed.
                sql.AddField("EntryTypeI", new FieldValue((int)type, false));
                sql.AddField("EntryType_LTH", type.ToString());
                sql.AddField("Entry_LTH", message);
                sql.Insert(DbException.Throw.No);
            }
        }
	}

    /// <summary>
    /// Process-wide map from guid to every Db that opened successfully; Add, Remove and
    /// NumberOfMultipleOpens lock the dictionary itself.
    /// </summary>
    class OpenConnections
    {
        static readonly OpenConnections _Instance;
        /// <summary>
        /// The runtime runs this once, thread-safe, before first use.
        /// </summary>
        static OpenConnections()
        {
            _Instance = new OpenConnections();
        }

        OpenConnections()
        {
            this.DbList = new Dictionary<string, Db>();
        }

        internal Dictionary<string, Db> DbList { get; private set; }
        internal static OpenConnections Instance
        { 
            get
            {
                return _Instance;
            } 
        }

        /// <summary>
        /// Removing an absent guid does nothing; any exception is swallowed.
        /// </summary>
        internal void Remove(string guid)
        {
            try
            {
                lock (DbList)
                {
                    DbList.Remove(guid);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A duplicate guid makes Dictionary.Add throw, which is swallowed; the first registration
        /// stays.
        /// </summary>
        internal void Add(Db db, string guid)
        {
            try
            {
                lock (DbList)
                {
                    DbList.Add(guid, db);
                }
            }
            catch (Exception)
            {

            }
        }

    }
}
