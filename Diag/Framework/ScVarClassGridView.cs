/*
 * View that shows a grid built from a variable class. It records which source and data property to
 * read and which column headers to show. Each read of XmlObject builds a serializable Data struct
 * that copies these three settings for the viewer named by DisplayedBy. The header list is shared
 * by reference, not copied.
 */
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Framework
{
    public class ScVarClassGridView : SdvView
    {
        public string DataProperty { get; set; }
        public List<SdDataGridHeader> Headers { get; set; }
        public string VarClassSource { get; set; }
        private object _XmlObject;

        public override string DisplayedBy { get { return "SdvData.VarClassGrid"; } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }
        public override object XmlObject { get { return new Data(this); } }

        [System.Serializable]
        public struct Data
        {
            public string DataProperty { get; set; }
            public List<SdDataGridHeader> Headers { get; set; }
            public string VarClassSource { get; set; }

            public Data(ScVarClassGridView view)
            {
                DataProperty = view.DataProperty;
                Headers = view.Headers;
                VarClassSource = view.VarClassSource;
            }
        }

        public ScVarClassGridView(ObjectName source, string path, string varClassSource,  string dataProperty, List<SdDataGridHeader> headers)
            : base(source, path)
        {
            VarClassSource = varClassSource;
            DataProperty = dataProperty;
            Headers = headers;
        }
    }
}
