/*
 * View that makes Path another name for an existing view. Write looks up the view path at
 * TargetPath under this view's profile and, if one is found, writes a new path entry that reuses
 * its view and profile row ids. If the target is missing or any exception is thrown, nothing is
 * written.
 */
using System.IO;
using System.Xml.Serialization;
using Alvovio.Diag.Configuration;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class ViewAlias : SdvView
	{
        public string TargetPath { get; set; }
        public override string DisplayedBy { get { return null; } }
        public override string XmlAssembly { get { return null; } }
        public override object XmlObject { get { return null; } }

        public override void Write(Db db)
        {
            try
            {
                var viewPath = SdViewPath.Lookup(db, ProfileName, TargetPath);
                if (viewPath != null)
                {
                    new SdViewPath(Path, viewPath.ViewRowId, viewPath.ProfileRowId).Write(db);
                }
            }
            catch {}
        }
    }
}
