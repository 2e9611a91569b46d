/*
 * Loads a ProactiveScript through the shared base loader from a file and resource name, returning
 * null when no stream is found.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Diag.Internal;

namespace Alvovio.Diag.Framework
{
    public class ProactiveScriptLoader : ScriptFileLoader 
    {
        public ProactiveScriptLoader(string file, string name)
        {
            File = file;
            Name = name;
        }

        public ProactiveScript Load()
        {
            // The literal fills the scan-id argument, and Name also serves as the logged source.
            return LoadScript<ProactiveScript>(File, Name, "ProactiveScriptLoader", Name);
        }

        public string File { get; set; }
        public string Name { get; set; }
    }

    public class ProactiveScript : Script
    {
    }
}
