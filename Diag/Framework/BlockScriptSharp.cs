/*
 * A flow-document block that holds a script. Code and the two DLL lists pass straight through to a
 * private ScriptSharp instance, which runs whenever the block raises Loaded.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
    public class BlockScriptSharp : Block
    {
        public string Code { get { return _ScriptSharp.Code; } set { _ScriptSharp.Code = value; } }

        public List<string> DllsNet { get { return _ScriptSharp.DllsNet; } set { _ScriptSharp.DllsNet = value; } }

        public List<string> DllsSymHelp { get { return _ScriptSharp.DllsSymHelp; } set { _ScriptSharp.DllsSymHelp = value; } }

        private ScriptSharp _ScriptSharp = new ScriptSharp();

        public BlockScriptSharp()
        {
            // The handler is never detached, so each Loaded the block raises runs the script
            // again.
            Loaded += Script_Loaded;
        }

        private void Script_Loaded(object sender, RoutedEventArgs e)
        {
            _ScriptSharp.Run();
        }
    }
}
