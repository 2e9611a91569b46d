using System;
using System.Collections.Generic;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Security.Permissions;
using System.Security;
using System.IO;
using System.Web;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Quick and easy, compile and run c# code on the fly!
    /// The script needs a public class implementing IScriptSharp with a public parameterless constructor.
    /// </summary>
    [Obsolete("use ScriptSharpEx()")]
    public class ScriptSharp
    {
        private CompilerResults _CompilerResults;
        private bool _IsCompiled;

        // Source code to compile.
        public string Code { get; set; }

        // The usual Microsoft .NET assembly DLL's
        public List<string> DllsNet { get; set; }

        //items like my project
        public List<string> DllsSymHelp { get; set; }

        private List<string> _WpfDlls = new List<string>()
        {
            @"WPF\PresentationCore.dll",
            @"WPF\PresentationFramework.dll",
            "System.dll",
            "System.Data.dll",
            "System.XML.dll",
            @"WPF\WindowsBase.dll",
            @"System.Windows.Forms.dll"
        };

        private List<string> _SymHelpDlls = new List<string>()
        {
            "App.dll",
            "Db.dll",
            "FileSystem.dll",
            "FlowDoc3.dll",
            "LibShared.dll",
            "LibWin.dll",
            "Os.dll",
            "Permissions.dll",
            "Registry.dll",
            "SecurityMgmt.dll",
            "SharedUi.dll",
            "SharedUi3.dll",
            "Smr.dll",
            "Syvenor.dll",
            "SymDiagTables.dll"
        };

        public ScriptSharp()
        {
            DllsNet = new List<string>();
            DllsSymHelp = new List<string>();
        }

        /// <summary>
        /// runs a C# script which has a public class implementing IScriptSharp with a public constructor
        /// </summary>
        /// <param name="list">an array of objects (not required)</param>
        /// <returns>what its version of Run() returns</returns>
        public object Run(params object[] list)
        {
            //a little time saver...we only need to compile once
            if (!_IsCompiled)
            {
                // Compile throws on any diagnostic, so the flag stays false and the next Run
                // compiles again.
                _IsCompiled = Compile();
            }

            // RunScript constructs a new script instance on every call, so no state is kept
            // between runs.
            return RunScript(_CompilerResults.CompiledAssembly, list);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        private Boolean Compile()
        {
            Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();

            //set up the compiler with some options
            CompilerParameters options = new CompilerParameters();
            options.GenerateExecutable = false;
            // The compiled assembly is loaded into the current AppDomain, and each successful
            // compile adds another one.
            options.GenerateInMemory = true;
            // Quoted so a folder with spaces still works. Relative reference names such as the WPF
            // entries are also looked up here.
            options.CompilerOptions = string.Format(" /lib:\"{0}\"", Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            AddDlls(options, _WpfDlls);
            AddDlls(options, DllsNet);
            AddDlls(options, _SymHelpDlls);
            AddDlls(options, DllsSymHelp);

            //compile the code and keep the results for use later on
            _CompilerResults = provider.CompileAssemblyFromSource(options, Code);

            // Warnings are treated like errors: any diagnostic throws with all messages joined
            // line by line.
            if (_CompilerResults.Errors.HasErrors || _CompilerResults.Errors.HasWarnings)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (CompilerError ce in _CompilerResults.Errors)
                {
                    sb.AppendLine(ce.ToString());
                }
                throw new InvalidOperationException(sb.ToString());
            }

            return true;
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        private void AddDlls(CompilerParameters options, List<string> dllList)
        {
            if (dllList != null && dllList.Count > 0)
            {
                options.ReferencedAssemblies.AddRange(dllList.ToArray());
            }
        }

        /// <summary>
        /// Builds absolute paths from the executing assembly's folder instead of relying on the
        /// /lib search.
        /// </summary>
        private void AddSdDlls(CompilerParameters options, List<string> dllList)
        {
            if (dllList != null)
            {
                string folder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                foreach (string dll in dllList)
                {
                    options.ReferencedAssemblies.Add(Path.Combine(folder, dll));
                }
            }
        }

        /// <summary>
        /// looks for the public class implementing IScriptSharp, its constructor and Run
        /// </summary>
        /// <param name="script"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private object RunScript(Assembly script, params object[] list)
        {
            //iterate assembly classes
            foreach (Type type in script.GetExportedTypes())
            {
                // The first exported type implementing IScriptSharp is used; any later ones are
                // never tried.
                Type[] interfaceTypes = type.GetInterfaces();

                //if we find a class with the IScriptSharp interface we know its the class we want to use
                foreach (Type it in interfaceTypes)
                {
                    if (it == typeof(IScriptSharp))
                    {
                        //we should find a PUBLIC constructor for this class
                        ConstructorInfo ci = type.GetConstructor(Type.EmptyTypes);
                        if (ci != null && ci.IsPublic == true)
                        {
                            //call the constructor to get an object of this type
                            IScriptSharp script_sharp = ci.Invoke(null) as IScriptSharp;
                            if (script_sharp != null)
                            {
                                //we know Run will be there because we found that interface
                                return script_sharp.Run(list);
                            }
                            else
                            {
                                throw new InvalidOperationException();
                            }
                        }
                        else
                        {
                            // A matching type without a public parameterless constructor throws
                            // instead of moving on to the next type.
                            throw new InvalidOperationException();
                        }
                    }
                }
            }

            //sorry nothing found
            return null;
        }
    }
}
