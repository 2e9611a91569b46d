using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// The singleton DebugLogConfirmationMsgs is set to remember LogStatus properties when (1) it is called to 
    /// Initialize the target and (2) to write the messages to the same target.
    /// * The file is created along with events and tools filter prior to InitializeTool() being called when Logger is
    ///   being initialized (higher level than this Db.DebugLogConfirmationMsgs;  not being shipped to customer) when UI101 is ran.
    /// ** Avoid shipping debug output due to the extreme of task to handle file-locking/synchronization and performance liabilities.
    /// - Within the source code the user asserts control over the LogStatus constructor.
    /// - All LogStatus properties are decided at the time the assertion is declared on the filter.
    /// - This implementation provides static global access.
    /// - The singelton can be passed by reference as if it were a normal instance (delay of evaluation until the object is actually used, lazily).
    /// * Normally that's all that you need in the constructor but we need custom methods and instance
    /// </summary>
    public class DebugLogConfirmationMsgs
    {
        public enum EntryType { Error, Exception, Info, Enter, Exit,
    // Other names callers use.
    Informational = Info,
}
        public enum LogStatus { NoFile, Writing, NotWriting }
        /// <summary>
        /// Eagerly created singleton. The empty static constructor keeps it from being initialised
        /// before first use.
        /// </summary>
        private static readonly DebugLogConfirmationMsgs _Instance = new DebugLogConfirmationMsgs();
        private static readonly Object padlock = new Object();

        // explicit static constructor to tell C# compiler not to mark type as beforefieldinit
        static DebugLogConfirmationMsgs() { }
        public static DebugLogConfirmationMsgs Current { get { return _Instance; } }

        public string FileName { get; private set; }
        public bool IsWriting { get; set; }

        /// <summary>
        /// NoFile wins whenever no file name is set, whatever IsWriting says.
        /// </summary>
        public LogStatus Status
        {
            get
            {
                // Should always be called from the outside.  No Operation is done in this class.
                LogStatus status = LogStatus.NoFile;

                // Check if filename is not empty
                if (!string.IsNullOrEmpty(FileName))
                    status = IsWriting ? LogStatus.Writing : LogStatus.NotWriting;

                return status;
            }
        }

        public void Initialize(string fileName, bool isWriting, bool isNewFile)
        {
           // The old file is deleted only when a new file is asked for; otherwise lines are
           // appended to it.
           if (isNewFile)
           {
               // Overwrite file if it exists
               lock (padlock)
               {
                   if (File.Exists(fileName))
                       File.Delete(fileName);
               }
           }
            FileName = fileName;
            IsWriting = isWriting;
            // Logs only when isWriting is true, because Write returns early otherwise.
            Write("Db.DebugLogConfirmationMsgs", EntryType.Info, "New log created");
        }

        /// <summary>
        /// Writes to the debug file.  The method or property that calls this method will be written to log file
        /// without manualy inputting it in the value this method takes in.
        /// </summary>
        public void Write(EntryType type, string error)
        {
            // Frame 1 is the caller of this method. Inlining can make it name a different method.
            var stackFrame = new StackFrame(1);
            var currAssembly = stackFrame.GetMethod();
            Write(string.Format("{0}.{1}",
                    currAssembly.ReflectedType.FullName, currAssembly.Name),
                type, 
                error);
        }

        /// <summary>
        /// Poor multi-process or multi-thread file logging mechanism.  Repeated construction and destruction of the 
        /// resource for every Debug.* instantiation helps alleviate access contention among multithreaded applications. 
        /// Since it is a low-rate event, this results acceptable performance.
        ///
        /// This method helps us reduce having to manually "spell" the calling method name or having to come up with a
        /// common, descriptive, and short form for the routine.  Using a short form does not pin-point the routine that 
        /// called the statement and using the fully qualified name of the calling routine makes the method call a bit 
        /// cumbersome to read.
        /// * Reference: http://msdn.microsoft.com/en-us/library/system.diagnostics.stackframe(v=vs.90).aspx
        /// </summary>
        public void Write(string routine, EntryType type, string error)
        {
            // Exit quickly when there is no file associated nor this file is disabled
            if (string.IsNullOrEmpty(FileName) || !IsWriting)
                return;

            // Sync between multiple threads for a single file
            lock (padlock)
            {
                // Build a line
                var lineSb = new StringBuilder();
                // One tab-separated line: local date and time, routine, entry type, message.
                lineSb.AppendFormat("{0} {1}\t{2}\t{3}\t{4}",
                    DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(),
                    routine, type.ToString(), error);


                // Sync between multiple processes for a single file using the IO system.  The "using" statements at the beginning and at 
                // the end of the file call Dispose which disposes of unmanaged resources as soon as it is done being used.
                for (var attempt = 0; attempt < 5; attempt++)
                {
                    try
                    {
                        using (var stream = File.AppendText(FileName))
                        using (var writer = TextWriter.Synchronized(stream))
                        {
                            writer.WriteLine(lineSb.ToString());
                            writer.Flush();
                            writer.Close();
                        }
                        return;
                    }
                    catch (Exception)   // If we are unable to open the file, wait briefly before trying again
                    {
                        // The sleep happens inside the lock, so other threads wait through the
                        // retries as well.
                        Thread.Sleep(10);
                    }
                }
            }
        }
    }
}
