/*
 * Collector that loads a XAML flow document from an embedded resource, stores it as a FlowDoc row,
 * and then writes a FlowDocView at Path that references that row. The resource comes from the
 * executing assembly when AssemblyName is empty, and otherwise from that assembly file in the
 * application's execution directory. The comment below shows how it is declared in a script.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Framework
{
    /*
    <FlowDocView Xaml="FlowDoc/Xaml/ProductVariableTable.xaml" Path="SdRptTbl/ProductVariableTable" />
     */
    public class ScFlowDocView : Collector
    {
        public override string ProgressOperation { get { return "CreatingViews_LT".Translate(); } }
        protected override bool AddNameToSource { get { return true; } }
        public string Xaml { get; set; }
        public string AssemblyName { get; set; }
        public string Path { get; set; }
        public ScFlowDocView()
        {
        }

        public override Status Run()
        {
            // The view's source names this collector.
            ObjectName source = new ObjectName(this);

            long rowId = 0;
            // The FlowDoc has to be written first, because its returned row id is what the view
            // stores.
            if (string.IsNullOrEmpty(AssemblyName))
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var resourceToLoad = SdResource.GetString(executingAssembly, Xaml);
                var flowDoc = new FlowDoc(Name, resourceToLoad, new ObjectName());
                rowId = flowDoc.Write(Db);
            }
            else
            {
                // AssemblyName is taken relative to the execution directory. Under Path.Combine
                // rules, a rooted name would replace that directory.
                string assemblyPath = System.IO.Path.Combine(App.Current.ExecutionDir, AssemblyName);
                var assembly = VerifiedAssembly.LoadFrom(assemblyPath);

                var resourceToLoad = SdResource.GetString(assembly, Xaml);
                var flowDoc = new FlowDoc(Name, resourceToLoad, new ObjectName());
                rowId = flowDoc.Write(Db);
            }

            FlowDocView view = new FlowDocView(source, Path, rowId);
            view.Write(Db);
            return Status.Ok;
        }
    }
}
