/*
 * Describes a tool whose view model is in a separate assembly file in the application's execution
 * directory. The constructors apply name, description, group and the enable and exclusivity flags
 * only when that file exists. CreateDisplayInstance loads the named type from that same path and
 * unwraps the created instance.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Ui.Net3;
using System;
using SR = Alvovio.Diag.Ui.Properties.Resources;
using Alvovio.Diag.Ui;
using System.ComponentModel;
using System.IO;


namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class ProductTool : ToolModel
    {        

        public string VmAssembly { get; set;}
        public string VmTypeName { get; set; }

        /// <summary>
        /// Supplies a HasRun callback that always returns false.
        /// </summary>
        public ProductTool(string name, string description, string vmAssembly, string vmTypeName, UiScanGroup group)
            : this(name, description, vmAssembly, vmTypeName, () => false, group)
        {
        }

        public ProductTool(string name, string description, string vmAssembly, string vmTypeName, BoolFn HasRun, UiScanGroup group)
            : base(HasRun)
        {
            this.VmAssembly = vmAssembly;
            this.VmTypeName = vmTypeName;
            // When the file is missing, only the assembly path and type name are kept; Init is not
            // called, and CanEnable and the exclusivity flags are not set here.
            if (IsAssemblyPresent())
            {
                this.Name = name;
                this.Description = description;
                this.Init(group);
                this.CanEnable = true;
                this.IsItemExclusive = true;
                this.IsGroupExclusive = true;
            }
        }

        private bool IsAssemblyPresent()
        {
            return File.Exists(Path.Combine(App.Current.ExecutionDir, VmAssembly));
        }

        protected override object CreateDisplayInstance()
        {
            return Activator.CreateInstanceFrom(Path.Combine(App.Current.ExecutionDir, VmAssembly), VmTypeName).Unwrap();
        }

    }
}
