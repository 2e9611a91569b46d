/*
 * A document with product, company and version, saved to and read from a database blob or a file.
 * On a Linux file system, Write sets a db flag and stores indented JSON that carries type names;
 * elsewhere it uses BinaryFormatter. Read chooses the format from that flag, so the flag must
 * match how the blob was written. The file-based Write and Read use BinaryFormatter only.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DataCollector.FileSys;
using Alvovio.Help.Globals;
using Alvovio.Help.Memory;
using Newtonsoft.Json;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class SdPsDoc : SdDoc
    {
        #region Fields

        /// <summary>
        /// This is the db variable name under which the JSON flag is stored.
        /// </summary>
        private const string IsLinuxPsDoc = "SdPsDoc.IsLinuxPsDoc";

        #endregion Fields

        #region Properties

        public string Product { get; set; }

        public string Company { get; set; }

        public string Version { get; set; }

        public SdPsDoc()
        {
        }

        public SdPsDoc(Display display)
        {
            Display = display;
        }
        
        /// <summary>
        /// Writes the SdDoc to a blob
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="product">The product.</param>
        /// <returns>Returns the row id of the blob where the doc has been saved, or 0 on failure</returns>
        public Int64 Write(Db db, string product)
        {
            MemoryStream ms = null;
            try
            {
                if (FileUtils.IsLinuxFileSystem)
                {
                    // The flag has one fixed name rather than one per row id, so once it is set,
                    // Read treats every blob in this db as JSON.
                    DbVar.Set(db, IsLinuxPsDoc, true);
                    ms = WriteJson();
                }
                else
                {
                    ms = WriteBinary();
                }   

                // The bytes are stored with no blob encoding, and the new row id is returned.
                Int64 rowId = Blob.InsertBlob(db, ms.ToArray(), Blob.EncodingType.None);
                ms.Dispose();
                return rowId;
            }
            catch (Exception ste)
            {
                string innerEx = ste.InnerException == null ? string.Empty : ste.InnerException.Message;
                ste.ReportTo(ReportException.To.AlvovioAndDb, db, innerEx);
                // The stream is disposed here because the success path's Dispose was skipped, and
                // 0 tells the caller nothing was saved.
                ms?.Dispose();
                return 0L;
            }
        }

        private MemoryStream WriteBinary()
        {
            var ms = new MemoryStream();
            var bf = new BinaryFormatter();
            bf.Serialize(ms, this);
            return ms;
        }

        private MemoryStream WriteJson()
        {
            var json = JsonConvert.SerializeObject(this, Formatting.Indented, CreateJsonSerializerSettings());
            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

        private static JsonSerializerSettings CreateJsonSerializerSettings()
        {
            // TypeNameHandling.All writes a $type for each object, so Element subclasses inside
            // collections come back as their own types. Simple assembly names leave out the
            // version.
            var settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                TypeNameHandling = TypeNameHandling.All,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
            };
            return settings;
        }

        public void Write(string file)
        {
            using (FileStream ms = File.OpenWrite(file))
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, this);
            }
        }

        public static SdPsDoc Read(Db db, Int64 rowId)
        {
            Blob.BlobDetail bd = Blob.GetBlob(db, rowId);
            var ms = new MemoryStream(bd.data);
            // A missing flag reads as false, which selects BinaryFormatter.
            return DbVar.Get(db, IsLinuxPsDoc, false) ? ReadJson(ms) : ReadBinary(ms);
        }

        private static SdPsDoc ReadBinary(MemoryStream ms)
        {
            var bf = new BinaryFormatter();
            // If the blob holds some other type, the as cast returns null rather than throwing.
            var doc = bf.Deserialize(ms) as SdPsDoc;
            return doc;
        }
        private static SdPsDoc ReadJson(MemoryStream ms)
        {
            var doc = JsonConvert.DeserializeObject<SdPsDoc>(Encoding.UTF8.GetString(ms.ToArray()), CreateJsonSerializerSettings());
            return doc;
        }

        public static SdPsDoc Read(string file)
        {
            using (FileStream ms = File.Open(file, FileMode.Open))
            {
                var bf = new BinaryFormatter();
                return bf.Deserialize(ms) as SdPsDoc;
            }
        }
        #endregion Methods

    }
}
