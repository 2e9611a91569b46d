/*
 * Fills a document element from a XAML resource embedded in an assembly. From reads resource File
 * from Dll and passes the result to Add. If the result is an SdDoc, its styles are merged into the
 * target document, its own LoadResource items are loaded recursively, and its items are taken
 * over. Any other Element is appended instead. With a db, failures are logged to it; without one,
 * they are thrown. All runs From on each LoadResource found in a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public sealed class LoadResource : Collection<Element>
    {
        #region Properties

        public string Dll { get; set; }

        public string File { get; set; }

        #endregion Properties

        #region Methods

        public void From(Db db, SdDoc sdDoc = null)
        {
            try
            {
                // The resource stream named File comes from the assembly that
                // VerifiedAssembly.LoadFromExeDir returns for Dll, and it is disposed after
                // reading.
                using (var r = VerifiedAssembly.LoadFromExeDir(Dll).GetManifestResourceStream(File))
                {
                    var loaded = SdXamlReader.Load(r);
                    if (loaded == null)
                    {
                        var errMsg = string.Format("Unable to load SdDoc from Dll: {0}, Path: {1}", Dll, File);
                        if (db == null) {
                            // With no db to log to, an unreadable resource surfaces as an
                            // exception to the caller.
                            throw new NullReferenceException(errMsg);
                        }
                        new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.ErrorMessage, errMsg).Write(db);
                        return;
                    }
                    Add(db, sdDoc, loaded);
                }
            }
            catch (Exception ex)
            {
                var errMsg = string.Format("Loading from dll {0}, File: {1}", Dll, File);
                if (db == null) {
                    // The exception is rethrown unchanged when there is no db to report to.
                    throw;
                }
                ex.ReportTo(ReportException.To.AlvovioAndDb, db, errMsg);
            }
        }

        private void Add(Db db, SdDoc sdDoc, object loaded)
        {
            SdDoc loadedSdDoc = loaded as SdDoc;
            if (loadedSdDoc == null) {
                Element e = loaded as Element;
                if (e != null)
                {
                    Items.Add(e);
                }
                return;
            }

            AddStyles(sdDoc, loadedSdDoc);

            // Nested resources are loaded before the items are taken over, so their content is
            // already present in the list that becomes Items.
            foreach (var loadResource in loadedSdDoc.Items.OfType<LoadResource>().Select(p => p))
            {
                loadResource.From(db, sdDoc);
            }

            // Items is replaced by the loaded document's list rather than appended to, so anything
            // this element held before is no longer in it.
            Items = loadedSdDoc.Items;
        }

        private void AddStyles(SdDoc sdDoc, SdDoc loadedSdDoc)
        {
            // Styles merge only when there is a target document and the loaded one has a style.
            if (sdDoc == null || loadedSdDoc.Style == null)
            {
                return;
            }

            if (sdDoc.Style == null)
            {
                sdDoc.Style = loadedSdDoc.Style;
            }
            else
            {
                // If the target already has a style, the loaded Styles are appended to its Items.
                // Otherwise the loaded style object itself is used.
                sdDoc.Style.Items.AddRange(loadedSdDoc.Style.Styles);
            }
        }

        public static void All(Db db, SdDoc sdDoc)
        {
            if (sdDoc.Items == null) {
                return;
            }
            // Each resource found loads into itself, with the document passed along so styles
            // merge into it.
            foreach (var r in sdDoc.Find<LoadResource>(Display.All).Select(p => p))
            {
                r.From(db, sdDoc);
            }
        }

        #endregion Methods
    }
}
