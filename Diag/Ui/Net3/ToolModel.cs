/*
 * A scan-list item for a tool that opens a dialog instead of running a scan. Its checked and
 * enabled state come from the HasRun callback: once that returns true, the item reads as checked
 * and disabled whatever was assigned. Display creates the WindowViewModel type through its
 * parameterless constructor, shows it modally and returns its FinalResult. Run reports success and
 * requests no scans.
 */
using System;
using System.ComponentModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Type = System.Type;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Support for scan command-line tools in the UI.
    /// </summary>
    [Localize]
    public class ToolModel : UiScanItem
    {
        public delegate Boolean BoolFn();

        protected BoolFn HasRun;
        protected Type WindowViewModel { get; private set; }
        
        /// <summary>
        /// This constructor sets only HasRun, so WindowViewModel stays null. Display then relies on
        /// an override of CreateDisplayInstance, because Activator.CreateInstance throws on a null
        /// type.
        /// </summary>
        public ToolModel(BoolFn HasRun)
        {
            this.HasRun = HasRun;
        }

        public ToolModel(string name_ltid, string description_ltid, Type windowViewModel, BoolFn HasRun, UiScanGroup group)
            : base(group)
        {
            CanEnable = true;
            IsItemExclusive = true;
            IsGroupExclusive = true;
            Name = name_ltid;
            Description = description_ltid;
            WindowViewModel = windowViewModel;
            this.HasRun = HasRun;
        }

        public override Boolean IsChecked
        {
            get 
            {
                // HasRun is invoked on every read, so the value follows the tool's current state.
                return HasRun() || base.IsChecked;
            }
            set 
            { 
                base.IsChecked = value; 
            }
        }

        public override Boolean IsEnabled
        {
            get 
            {
                /// Enabled only if not already run
                return base.IsEnabled && !HasRun();
            }
            set 
            { 
                base.IsEnabled = value; 
            }
        }

        public virtual FinalResultType Display()
        {
            var window = CreateDisplayInstance();
            (window as IWindowViewModel).ShowDialog();
            // The instance must implement both IWindowViewModel and IWindowVMResult, because the
            // as-casts give null for a missing interface.
            return (window as IWindowVMResult).FinalResult;
        }

        protected virtual object CreateDisplayInstance()
        {
            return Activator.CreateInstance(this.WindowViewModel);
        }

        public override Boolean Run(out Alvovio.Diag.Database.ProdScan.CategoryType[] scans_to_enable)
        {
            // A null array means no scan categories are enabled by this tool.
            scans_to_enable = null;
            return Run();
        }

        public Boolean Run()
        {
            return true;
        }
    }
}
