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
    /// Call Execute to run the script in Code.
    /// The libraries used are listed in _WpfDlls and _SymHelpDlls.
    /// Add aditionals library by using DllsNet or DllsSymHelp.
    /// </summary>
    public abstract class ScriptSharpEx
    {
        private CompilerResults _CompilerResults;
        private MethodInfo _MethodInfoRun;
        private bool _IsCompiled;

        // Source code to compile.
        public string Code { get; set; }

        // The usual Microsoft .NET assembly DLL's
        public List<string> DllsNet { get; set; }

        //items like my project
        public List<string> DllsSymHelp { get; set; }

        protected IScriptSharpRun IScriptSharpRun
        {
            get;
            private set;
        }

        private List<string> _WpfDlls = new List<string>()
        {
            "PresentationCore.dll",
            "PresentationFramework.dll",
            "System.dll",
            "System.Data.dll",
            "System.XML.dll",
            "WindowsBase.dll",
            "System.Windows.Forms.dll"
        };

        private readonly List<string> _SymHelpDlls = new List<string>()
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

        protected ScriptSharpEx()
        {
            DllsNet = new List<string>();
            DllsSymHelp = new List<string>();
        }

        protected object Execute(params object[] vars)
        {
            return Compile().Invoke(IScriptSharpRun, vars);
        }

        /// <summary>
        /// Compiles Code once.
        /// </summary>
        /// <returns>the Run method of the script class</returns>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        protected MethodInfo Compile()
        {
            if (_IsCompiled)
            {
                return GetScriptEntry();
            }

            Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();

            //set up the compiler with some options
            CompilerParameters options = CreateCompilerParameters();

            //compile the code and keep the results for use later on
            _CompilerResults = provider.CompileAssemblyFromSource(options, Code);

            if (_CompilerResults.Errors.HasErrors || _CompilerResults.Errors.HasWarnings)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (CompilerError ce in _CompilerResults.Errors)
                {
                    sb.AppendLine(ce.ToString());
                }
                throw new InvalidOperationException(sb.ToString());
            }

            _IsCompiled = true;

            return GetScriptEntry();
        }

        /// <summary>
        /// sets main dir for dlls with Environment.SpecialFolder.ProgramFiles.
        /// Extra dlls libraries are added by useing the DllsNet and DllsSymHelp members.
        /// </summary>
        /// <returns></returns>
        private CompilerParameters CreateCompilerParameters()
        {
            CompilerParameters options = new CompilerParameters()
            {
                GenerateExecutable = false,
                GenerateInMemory = true,
                CompilerOptions = string.Format("/lib:\"{0}\"", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Reference Assemblies\\Microsoft\\Framework\\v3.0")) +
                                  string.Format(" /lib:\"{0}\"", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Reference Assemblies\\Microsoft\\Framework\\v3.5")) +
                                  string.Format(" /lib:\"{0}\"", Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location))
            };

            AddDlls(options, _WpfDlls);
            AddDlls(options, DllsNet);
            AddDlls(options, _SymHelpDlls);
            AddDlls(options, DllsSymHelp);

            return options;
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
        /// Gets the class that contains the Run method after its been compiled.
        /// </summary>
        /// <returns></returns>
        private MethodInfo GetScriptEntry()
        {
            if (IScriptSharpRun != null)
            {
                return _MethodInfoRun;
            }

            //iterate assembly classes
            foreach (Type type in _CompilerResults.CompiledAssembly.GetExportedTypes())
            {
                foreach (Type it in type.GetInterfaces())
                {
                    if (it != typeof(IScriptSharpRun))
                    {
                        continue;
                    }

                    //get class with a public contructor and then call it
                    ConstructorInfo ci = type.GetConstructor(Type.EmptyTypes);
                    if (ci != null && ci.IsPublic == true)
                    {   
                        //call the contructor to get an object of this type
                        IScriptSharpRun = ci.Invoke(null) as IScriptSharpRun;
                        if (IScriptSharpRun == null)
                        {
                            throw new InvalidOperationException();
                        }

                        _MethodInfoRun = IScriptSharpRun.GetType().GetMethod("Run");

                        return _MethodInfoRun;
                    }
                }
            }

            throw new InvalidOperationException();
        }
    }
}
