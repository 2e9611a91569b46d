/*
 * Display description for a list of collected text files. It returns itself as the XML object and
 * names its display handler and assembly.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using DC = Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    public class ViewTextFileList: ViewFileList
    {
        public FormatType Format { get; set; }

        public override object XmlObject { get { return this; } }

        public override string XmlAssembly { get { return "FileSystem.dll"; } }
        public override string DisplayedBy { get { return "SdvData.TextFileList"; } }

        public ViewTextFileList():base()
        {
            Source = new ObjectName();
        }
    }
}
