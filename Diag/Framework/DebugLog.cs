using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
namespace Alvovio.Diag.Framework
{
    public class DebugLog
    {
        public enum EntryType
        {
            Error,
            Exception,
            Info,
            Enter,
            Exit,
            Debug, Warning, Fine, Phase, Message, Status, Fatal, Launch, Low, UiMethod, Verbose,
            Err = Error, Information = Info, Informational = Info, Entry = Enter,
        }

		/// <summary>
		/// Static, so the version header goes before the first entry written in the process only,
		/// not once per log file.
		/// </summary>
		private static bool _IsVersioned = false;

        #region Singleton

		private static readonly DebugLog _Instance;

		// Explicit static constructor to tell C# compiler
		// not to mark type as beforefieldinit
		static DebugLog()
		{
			_Instance = new DebugLog();
			padlock = new object();
		}

		public static DebugLog Current
		{
			get
			{
				return _Instance;
			}
		}

        private static readonly object padlock;
		
        #endregion

        public enum LogStatus
        {
            NoFile,
            Writing,
            NotWriting
        };

        /// <summary>
        /// Current FileName
        /// </summary>
        public string FileName
        {
            get;
            private set;
        }

		/// <summary>
		/// Returns true if actively writing log data.
		/// </summary>
        public bool IsWriting
        {
            get;
            set;
        }

		/// <summary>
		/// Gets a value representing the current status of the log.
		/// </summary>
        public LogStatus Status
        {
            get
            {
				var status = LogStatus.NoFile;

				if (!string.IsNullOrEmpty(FileName))
					status = IsWriting ? LogStatus.Writing : LogStatus.NotWriting;

				return status;
            }
        }

		/// <summary>
		/// Specifies the name of the log and enables/disables writing. If you specify to opt for a new
		/// file, it will delete the existing contents.
		/// </summary>
		/// <param name="fileName">Path and filename of log file</param>
		/// <param name="isWriting">True/false to enable/disable writing</param>
		/// <param name="isNewFile">True to overwrite any existing file with the same name, false to append to it</param>
		public void Initialize(string fileName, bool isWriting, bool isNewFile)
        {
            if (isNewFile)
            {
				// Deletion happens under the same lock as Write, so it cannot interleave with an
				// append to the same file.
				lock (padlock)
				{
					if (File.Exists(fileName))
						File.Delete(fileName);
				}
            }

            this.FileName = fileName;
            this.IsWriting = isWriting;
            // This entry is written only when isWriting is true and fileName is non-empty.
            this.Write("Db.DebugLog", EntryType.Info, "New log created");
        }

		/// <summary>
		/// Writes a line to the debug log, specifying just the entry type (defaults method name and empty string).
		/// </summary>
		/// <param name="type"></param>
        public void Write(EntryType type)
        {
            // Frame 1 is the method that called Write, so its type and name become the routine
            // column.
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();

            Write(
                string.Format("{0}.{1}", methodBase.ReflectedType.FullName, methodBase.Name),
                type,
                string.Empty);
        }

		/// <summary>
		/// Writes a line to the debug log, specifying just the entry type (defaults method name).
		/// </summary>
		/// <param name="type"></param>
        public void Write(EntryType type, string error)
        {
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();

            Write(
                string.Format("{0}.{1}", methodBase.ReflectedType.FullName, methodBase.Name),
                type,
                error);
        }

		/// <summary>
		/// Writes a debug message to the log.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="error"></param>
		public void WriteAlways(EntryType type, string error)
        {
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();

            // Forces writing for this one entry, then restores the old flag. An empty FileName
            // still suppresses the entry.
            bool bakIsWriting = Current.IsWriting;
            Current.IsWriting = true;

            Write(
                string.Format("{0}.{1}", methodBase.ReflectedType.FullName, methodBase.Name),
                type,
                error);

            Current.IsWriting = bakIsWriting;

        }
        
        /// <summary>
		/// Writes a debug message to the log, specifying the routine name.
        /// </summary>
        /// <param name="routine"></param>
        /// <param name="type"></param>
        /// <param name="error"></param>
        public void Write(string routine, EntryType type, string error)
        {
            if (string.IsNullOrEmpty(FileName) || !IsWriting)
                return;

            lock (padlock)
            {
                StringBuilder sb = new StringBuilder();

				// The flag is set in finally, so a failed version lookup is not retried. The
				// header is also consumed even if all five write attempts below fail.
				if (!_IsVersioned)
				{
					try
					{
						sb.AppendLine("DebugLog version: " + Assembly.GetExecutingAssembly().GetName().Version);
					}
					catch { }
					finally
					{
						_IsVersioned = true;
					}
				}

                // Tab-separated columns: date and time, routine, entry type, message.
                sb.AppendFormat("{0} {1}\t{2}\t{3}\t{4}",
                    DateTime.Now.ToShortDateString(),
                    DateTime.Now.ToLongTimeString(),
                    routine,
                    type.ToString(),
                    error);
                // The file is opened afresh for each entry and retried up to five times, 10 ms
                // apart, while holding the lock. After five failures the entry is dropped without
                // an error.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        using (TextWriter tw = TextWriter.Synchronized(File.AppendText(FileName)))
                        {
                            tw.WriteLine(sb.ToString());
                            tw.Flush();
                            tw.Close();
                        }
                        return;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(10);
                    }
                }
            }
        }
    }
}
