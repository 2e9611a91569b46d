/*
 * Collects encrypted dat files and decrypts them through one of two native libraries. It can also
 * render their stored text into HTML with an embedded XSLT stylesheet. For each file, CollectFile
 * runs the base collection, then Decrypt (skipped for the SyLink stylesheet), then
 * ApplyXsltTransform, and keeps the item's uid in ItemUIDs for that span. Decrypt hands the
 * decrypted bytes to SepConfig.Create and records them as a text file transform against the file's
 * contents id. Two static dictionaries are shared by every instance: one keeps each lower-cased
 * path seen, the other caches compiled stylesheets per Xslt value so each is compiled once and
 * reused.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Os.SepConfigs;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Xml;
using static Alvovio.Diag.Framework.Blob;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml.Xsl;

namespace Alvovio.Diag.Os
{
    public class ScSepDatFile : ScTextFile // SEP decrypt files.
    {
        /// <summary>
        /// Selects the stylesheet that GetXsltName maps to. None makes ApplyXsltTransform return at
        /// once, and SyLink also makes CollectFile skip decryption.
        /// </summary>
        public enum Xslt { None, MetaData, Protection, Sdi, SerDef, SerState, SyLink }
        static Dictionary<string, bool> _datFiles = new Dictionary<string, bool>(); // dat file dictionary (path, isDecrypted)
        /// <summary>
        /// Filled lazily by ApplyXsltTransform and kept for the life of the process. An entry is
        /// stored only after Load succeeds, so a stylesheet that failed to load is tried again on
        /// the next file.
        /// </summary>
        static Dictionary<Xslt, XslCompiledTransform> _Transforms = new Dictionary<Xslt, XslCompiledTransform>();

        /// <summary>
        /// GetSepDat calls the chosen import first with a null buffer and size 0, and uses the
        /// result as the buffer length for a second call. DecryptSepDatFileEx decides which of the
        /// two libraries is used.
        /// </summary>
        [DllImport("StLibC.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int DecryptSepDatFile([MarshalAs(UnmanagedType.LPWStr)]string FileName, byte[] outData, int maxSize);

        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int DecryptSepDatFile2([MarshalAs(UnmanagedType.LPWStr)]string FileName, byte[] outData, int maxSize);

        /// <summary>
        /// The setter is public but the getter is private; only ApplyXsltTransform, GetXsltName and
        /// CollectFile read it.
        /// </summary>
        public ScSepDatFile.Xslt XsltTransform { private get; set; }

        public ScSepDatFile()
        {
            XsltTransform = Xslt.None;
        }

        public ScSepDatFile(SystemView systemView, ExpandBy expandBy, string name, string file, Xslt xslt)
        {
            SystemView = systemView;
            ExpandBy = expandBy;
            Path = file;
            XsltTransform = xslt;
        }

        /// <summary>
        /// Exits quietly when uid is 0 or the file has no contents id, since there is nothing to
        /// attach a transform to. A result of 4 bytes or fewer, including the empty array GetSepDat
        /// returns, is recorded with no data; for example, a 4-byte result is handled the same as
        /// null.
        /// </summary>
        internal void Decrypt(IFileInfoCollector file_collector, ScriptCmd scriptCmd, long uid) // Decrypt SEPdat file
        {
            if (uid == 0) return;
            var fileInfo = FileInfo.Lookup(scriptCmd.Db, uid);
            if (fileInfo.ContentsID == 0) return;
            var srcPath = fileInfo.NativePath;
            var sepDat = GetSepDat(scriptCmd.Db, srcPath);
            if ((sepDat == null) || (sepDat.Length <= 4))
            {
                FileInfoCollector.AddTextFileTransform(scriptCmd.Db, fileInfo.ContentsID, TextFileTransform.Transform.Failed, null, null);
                return;
            }
            // Only results longer than 4 bytes get here; the config is built from the raw
            // decrypted bytes before those bytes are stored against the contents id.
            SepConfig.Create(scriptCmd.Db, fileInfo.Name, sepDat);
            FileInfoCollector.AddTextFileTransform(scriptCmd.Db, fileInfo.ContentsID, TextFileTransform.Transform.Failed, sepDat);
        }

        internal void ApplyXsltTransform(ScriptCmd scriptCmd, long uid)
        {
            string binText = string.Empty;
            if (XsltTransform == Xslt.None) return;
            try
            {
                try
                {
                    // Reads the text recorded for this uid under the same transform kind that
                    // Decrypt writes, formatted as HTML.
                    binText = TextFileCollector.GetFile(scriptCmd.Db, uid, TextFileTransform.Transform.Failed, FormatType.Html);
                }
                catch (TextFileTransformFailedException) // Couldn't get file. Tough luck, we'll just skip it.
                {
                    return;
                }
                catch (FileInfo.FileException)
                {
                    return; // Similarly skip if we can't parse it.
                }

                var doc = XmlDoc.CreateXmlDocument(binText);
                
                XslCompiledTransform trans = null;
                // On a cache miss the stylesheet comes from an embedded resource under this
                // class's namespace plus ".Collect.EP". If the resource is not found, an empty
                // string is loaded, Load throws, and the outer catch reports the error without
                // caching anything.
                if (!_Transforms.TryGetValue(XsltTransform, out trans))
                {
                    var doc2 = new XmlDocument();
                    var assembly = Assembly.GetExecutingAssembly();
                    var name = new ObjectName(this);
                    doc2 = SdResource.GetXmlDocument(assembly, name.NameSpace + ".Collect.EP", GetXsltName());
                    string s = string.Empty;
                    if (doc2 != null)
                        s = doc2.OuterXml;
                    var reader2 = XmlReader.Create(new StringReader(s));
                    trans = new XslCompiledTransform();
                    trans.Load(reader2);
                    _Transforms[XsltTransform] = trans; // put it in the cache
                }
                StringBuilder sb = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(sb, trans.OutputSettings); // writer write encoding UTF-16 implicitly

                trans.Transform(doc, writer);
                writer.Close();
                
                EncodingType encoding;
                MemoryStream data; // it gets closed by BlobWriter below - so don't try to close (else CA2000 error).

                // Encoding.Unicode reports its name as "Unicode", so this branch emits UTF-16
                // little-endian bytes tagged Utf16le. Any other writer encoding is re-encoded as
                // UTF-8, which keeps the stored bytes and the declared type in step.
                if (writer.Settings.Encoding.EncodingName.Equals("Unicode"))
                {
                    encoding = EncodingType.Utf16le;
                    data = new MemoryStream(Encoding.Unicode.GetBytes(sb.ToString()));
                }
                else
                {
                    encoding = EncodingType.Utf8;
                    data = new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString()));
                }

                AddHtml(scriptCmd.Db, data, encoding);
            }
            catch (Exception e)
            {
                // Any other failure, such as a stylesheet load or transform error, is logged to
                // the database instead of propagating, so one bad file does not end the
                // collection.
                e.ReportTo(ReportException.To.Database, scriptCmd.Db);
            }
        }

        private string GetXsltName()
        {
            switch (XsltTransform)
            {
                case Xslt.MetaData: return "SEP11_metadata_dat.xsl";
                case Xslt.Protection: return "SEP11_Protection_dat.xsl";
                case Xslt.Sdi: return "SEP11_Sdi_dat.xsl";
                case Xslt.SerDef: return "SEP11_Serdef_dat.xsl";
                case Xslt.SerState: return "SEP11_SerState_dat.xsl";
                case Xslt.SyLink: return "Sylink_Viewer.xsl";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Records the lower-cased path, then uses the two-call pattern. For example, a first call
        /// returning 2048 allocates 2048 bytes. A second call returning 0 then yields the filled
        /// buffer, while any positive return yields an empty array.
        /// </summary>
        private byte[] GetSepDat(Db db, string path)
        {
            if (!_datFiles.ContainsKey(path.ToLower()))
            {
                _datFiles.Add(path.ToLower(), true);
            }
            byte[] data = new byte[DecryptSepDatFileEx(db, path, null, 0)];
            if (DecryptSepDatFileEx(db, path, data, data.Length) > 0)
            {
                return new byte[] { };
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// When IsNotXpRTM returns false, the first library is called directly. Otherwise
        /// SepIsolateIni.Copy runs before each call to the second library, so GetSepDat's two calls
        /// run it twice.
        /// </summary>
        private int DecryptSepDatFileEx(Db db, string fileName, byte[] outData, int maxSize)
        {
            if (!OsApi.IsNotXpRTM()) // not for XP RTM, because the Isolation call crashed the machine.
            {
                return DecryptSepDatFile(fileName, outData, maxSize);
            }

            SepIsolateIni.Copy(db);
            return DecryptSepDatFile2(fileName, outData, maxSize);
        }

        /// <summary>
        /// A false result from the base collection stops here, with nothing decrypted or
        /// transformed.
        /// </summary>
        protected override bool CollectFile(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
        {
            if (!base.CollectFile(scriptCmd, collector, uid))
            {
                return false;
            }
            ItemUIDs.Add(uid);
            // Decrypt runs before ApplyXsltTransform because the transform reads the text that
            // Decrypt records for the same item.
            if (XsltTransform != Xslt.SyLink)   // Controller for Apply Xslt Transform only.
            {
                Decrypt(collector, scriptCmd, uid);
            }
            if (ProgressController != null)
            {
                ProgressController.OperationLTID = "GetApplyingXSLTTransform_LT";
            }
            ApplyXsltTransform(scriptCmd, uid);
            ItemUIDs.Remove(uid);
            return true;
        }
    }

    /// <summary>
    /// ProgressOperation supplies the progress text key; the second constructor wraps a single file
    /// item.
    /// </summary>
    public class ScSepDatFiles : ScTextFiles<ScSepDatFile> // Fetch SEPDat files. These files are encrypted and are decrypted using code from StLibC.dll.
    {
        public override string ProgressOperation
        {
            get { return ("CollectSepDatFiles_LT"); }
        }
        public ScSepDatFiles() // c'tor for reflection
        {
        }
        public ScSepDatFiles(ScSepDatFile scSepDatFiles)
        {
            Items.Add(scSepDatFiles);
        }
    }
}
