/*
 * Adds collectors and reporters from another resource to a script while it is being loaded, so Run
 * only reports Complete. AddToScriptFile resolves ResourceFile under ScGlobal.ExecutionDir. It
 * then either creates the type ResourceName from that assembly and lets its IAddReports.Add do the
 * work, or loads ResourceName from the file as a Script and copies that script's collectors and
 * reporters in.
 */
using System;
using System.IO;
using Alvovio.Diag.Tables;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public class AddReport : ScriptCmd, IStatement, INode
    {
        public string ResourceFile { get; set; }
        public string ResourceName { get; set; }
        public bool IsCreateResource { get; set; }

        public AddReport() { }

        public AddReport(string resourceFile, string resourceName)
        {
            ResourceFile = resourceFile;
            ResourceName = resourceName;
        }

        public override SdCmdTbl.Status Run()
        {
            // do nothing as all work has already been done in AddToScriptFile
            return SdCmdTbl.Status.Complete;
        }

        public void AddToScriptFile(ScriptFileLoader scriptFileLoader, Script script, string scanGuid, string sourceFile)
        {
            String file = Path.Combine(ScGlobal.ExecutionDir, ResourceFile);

            // Any exception here is caught and dropped, so a missing or bad resource leaves the
            // script unchanged, or holding only the items copied before the failure.
            try
            {
                if (IsCreateResource)
                {
                    var obj = Activator.CreateInstanceFrom(file, ResourceName).Unwrap() as IAddReports;
                    if(obj != null)
                        obj.Add(scriptFileLoader, script, scanGuid, sourceFile);
                }
                else
                {
                    Script scriptToAdd = scriptFileLoader.LoadScript<Script>(file, ResourceName, scanGuid, sourceFile);
                    if(scriptToAdd != null)
                    {
                        foreach (Collector collector in scriptToAdd.Collectors)
                            script.Collectors.Add(collector);

                        // Reporters from the loaded script go into RptTestSectionReporters.
                        foreach (Reporter reporter in scriptToAdd.Reporters)
                            script.RptTestSectionReporters.Add(reporter);
                    }
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
