using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// One file of a definition folder as catalog.dat, the .grd files and the folder listing
    /// describe it: where it was seen, the SHA1 the .grd file expects, and whether they match.
    /// </summary>
    public class SyvenorDefFile
    {
        public IFileInfo File { get; set; }
        public List<string> Section { get; private set; }
        public bool InDir { get; set; }
        public bool InCat { get; set; }
        public bool InVGrd { get; set; }
        public string Sha1 { get; set; }
        public string Source { get; private set; }
        public SyvenorDefFileTbl.Sha1Status Sha1Status { get; private set; }

        public SyvenorDefFile()
        {
            Section = new List<string>();
            Sha1Status = SyvenorDefFileTbl.Sha1Status.NotChecked;
        }

        /// <summary>
        /// Each source that names the file is kept once, comma separated.
        /// </summary>
        public void SetSource(string source)
        {
            if (string.IsNullOrEmpty(Source))
                Source = source;
            else if (!Source.Split(',').Contains(source))
                Source += "," + source;
        }

        /// <summary>
        /// Compares the expected SHA1 with the hash collected for the file.
        /// </summary>
        public void SetSha1Status(Db db)
        {
            if (string.IsNullOrEmpty(Sha1))
                return;
            IFileInfo file = File == null ? null : FileInfo.Lookup(db, File.UID);
            if (!FsObject.IsPresent(file) || string.IsNullOrEmpty(file.SHA1))
                Sha1Status = SyvenorDefFileTbl.Sha1Status.NotCollected;
            else if (string.Equals(file.SHA1.Trim(), Sha1.Trim(), StringComparison.OrdinalIgnoreCase))
                Sha1Status = SyvenorDefFileTbl.Sha1Status.Match;
            else
                Sha1Status = SyvenorDefFileTbl.Sha1Status.Mismatch;
        }

        public void Write(Db db)
        {
            using (var sql = new Sql<SyvenorDefFileTbl>(db))
            {
                sql.AddField(SyvenorDefFileTbl.DirUidFK, File.ParentUID);
                sql.AddField(SyvenorDefFileTbl.FileUidFK, File.UID);
                sql.AddField(SyvenorDefFileTbl.Name_LTH, File.Name);
                sql.AddField(SyvenorDefFileTbl.Sections_LTH, SqlInst.Delimit(Section, ","));
                sql.AddField(SyvenorDefFileTbl.Source_LTH, Source);
                sql.AddField(SyvenorDefFileTbl.Sha1_LTH, Sha1);
                sql.AddField(SyvenorDefFileTbl.Sha1StatusI, (int)Sha1Status);
                sql.AddField(SyvenorDefFileTbl.Sha1Status_LTHD, Sha1Status.ToString());
                sql.AddField(SyvenorDefFileTbl.InDir, InDir);
                sql.AddField(SyvenorDefFileTbl.InCat, InCat);
                sql.AddField(SyvenorDefFileTbl.InVGrd, InVGrd);
                sql.Insert();
            }
        }
    }
}
