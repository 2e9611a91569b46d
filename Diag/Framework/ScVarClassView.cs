/*
 * View that displays an object of a named type. The constructor fixes the assembly name and builds
 * one ViewObject holding objectType, and XmlObject returns that same instance on every read.
 * ViewObject has a parameterless constructor so that XML deserialization can create it.
 */
using System.IO;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    /*
    <VarClassView Path="SdVariable/System" ObjectType="Alvovio.Diag.SdVariable.System"/>
     */
    public class ScVarClassView : SdvView
    {
        private string _XmlAssembly;
        private object _XmlObject;

        public string ObjectType { get; set; }

        public override string DisplayedBy { get { return "SdvData.VarClassView"; } }
        public override string XmlAssembly { get { return _XmlAssembly; } }
        public override object XmlObject { get { return _XmlObject; } }

        public ScVarClassView(ObjectName source, string path, string objectType)
            : base(source, path)
        {
            _XmlAssembly = "ScriptEngine.dll";
            _XmlObject = new ViewObject(objectType);
        }
    }

    public class ViewObject
    {
        public string ViewType { get; set; }

        public ViewObject()
        {

        }

        public ViewObject(string viewType)
        {
            ViewType = viewType;
        }
    }
}
