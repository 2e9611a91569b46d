/*
 * Loads a WordScript, a script carrying a collection of WordElement nodes, from a file and
 * resource name through the shared base loader.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Diag.Internal;

namespace Alvovio.Diag.Framework
{
    public class WordScriptLoader : ScriptFileLoader 
    {
        public WordScriptLoader(string file, string name)
        {
            File = file;
            Name = name;
        }

        public WordScript Load()
        {
            // Returns null when no stream is found; the literal fills the scan-id argument.
            return LoadScript<WordScript>(File, Name, "WordScriptLoader", Name);
        }

        public string File { get; set; }
        public string Name { get; set; }
    }

    public class WordScript : Script
    {
        public NodeCollection<WordElement> WordElements
        {
            get { return _WordElements; }
        }
        /// <summary>
        /// Created once in the constructor and exposed read-only.
        /// </summary>
        readonly NodeCollection<WordElement> _WordElements;

        public WordScript()
        {
            _WordElements = new NodeCollection<WordElement>();
        }
    }
}
