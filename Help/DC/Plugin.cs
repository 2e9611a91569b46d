/*
 * Loads an assembly file, creates every concrete type assignable to T, calls a named init method
 * on each and adds it to a static list. Load captures any exception from that work, writes an
 * error entry to the user database and reports it, or writes an info entry on success, then
 * enqueues a progress message if a report was given. Access to the list is locked on its SyncRoot,
 * and GetPluginList hands out a read-only copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Help.ProgressCmds;

namespace Alvovio.Help.DC
{
    public class Plugin<T>
    {
        /// <summary>
        /// Static in a generic class, so each closed Plugin&lt;T&gt; type keeps its own list,
        /// shared by all its instances.
        /// </summary>
        private static readonly List<T> _PluginList = new List<T>();

        public static void ClearPluginList()
        {
            lock (((ICollection)_PluginList).SyncRoot) { _PluginList.Clear(); }
        }

        public static IEnumerable<T> GetPluginList()
        {
            lock (((ICollection)_PluginList).SyncRoot) { return new List<T>(_PluginList).AsReadOnly(); }
        }

        private readonly ProgressReport _ProgressReport;
        private readonly string _File;
        private readonly string _InitFunction;

        public Plugin(string file, string initFunction, ProgressReport progressReport)
        {
            _File = file;
            _InitFunction = initFunction;
            _ProgressReport = progressReport;
        }

        public void Load()
        {
            Load(null);
        }

        public void Load(SymThreadPool pool)
        {
            Exception exception = null;
            var o = new ObjectName();
            string file = Path.GetFileName(_File);

            try
            {
                LoadPlugin();
            }
            catch (Exception ex) { exception = ex; }

            using (Db db = Globals.UserSdb.Current.OpenDb())
            {
                if (exception != null)
                {
                    DbLog.Entry(db, DbLog.EntryType.Error, o,
                                 string.Format("Plugin loading: {0}\n{1}", file, exception));
                    exception.ReportToAlvovio(" Plugin loading: " + file);
                }
                else DbLog.Entry(db, DbLog.EntryType.Info, o, file);
            }

            if (_ProgressReport != null)
                _ProgressReport.Overall.Enqueue(new Message(exception == null ?
                    "Loaded: " + file :
                    "Failed to load: " + file));
        }

        private void LoadPlugin()
        {
            Type[] types = VerifiedAssembly.LoadFile(_File).GetTypes();

            foreach (Type t in types)
            {
                if (typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                {
                    var result = (T)Activator.CreateInstance(t);
                    // GetMethod searches the runtime type by name, and Invoke passes a single null
                    // argument; if no public method matches, GetMethod returns null and the call
                    // throws, which Load records as a failure.
                    result.GetType().GetMethod(_InitFunction).Invoke(result, new object[] { null });

                    lock (((ICollection)_PluginList).SyncRoot) { _PluginList.Add(result); }
                }
            }
        }
    }
}
