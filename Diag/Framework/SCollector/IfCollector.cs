/*
 * Conditional collectors. An IfCollector holds child collectors as its XAML content and, when run,
 * executes them in list order only if the subclass test AreCollectorsRun passes. IfOs tests the
 * operating system type or the architecture of the system record read from the database, and
 * IfProduct tests whether a product is installed. Each child is given this node's parent before it
 * executes, so the children sit where the If node itself sits. Run returns Ok whether or not the
 * children ran.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Markup;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Text;
using Alvovio.Help;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Framework.SCollector
{
    [ContentProperty("Collectors")]
    public abstract class IfCollector : Collector
    {
        public override string ProgressOperation { get { return " "; } }

        public List<Collector> Collectors { get; set; }

        protected override bool AddNameToSource
        {
            get { return true; }
        }

        public IfCollector()
        {
            Collectors = new List<Collector>();
        }

        public override SdCmdTbl.Status Run()
        {
            if (AreCollectorsRun())
            {
                foreach (var reporter in Collectors)
                {
                    reporter.SetParent(GetParent());
                    reporter.Execute();
                }
            }
            return Status.Ok;
        }

        protected abstract bool AreCollectorsRun();
    }


    public class IfOs : IfCollector
    {
        public StateType State { get; set; }

        [Flags]
        public enum IfArchType
        {
            Win32 = 0x20,
            Win64 = 0x40,
        }

        public IfArchType IfArch { get; set; }

        public List<string> Oses { get; set; }

        public IfOs()
        {
            Oses = new List<string>();
            // Both architecture bits are set by default, so the architecture check matches any
            // system architecture value that has either bit.
            IfArch = IfArchType.Win32 | IfArchType.Win64;
        }

        protected override bool AreCollectorsRun()
        {
            SdSystem sdSystem = null;
            try
            {
                // If the system record can't be loaded, the exception is logged and false is
                // returned, so the children are skipped whatever State says.
                sdSystem = SdSystem.Lookup(Db, ScGlobal.ExecutionDir);
            }
            catch (Exception e)
            {
                e.ReportTo(ReportException.To.Log, Db, "Unable to load SdSystem from the database");
                return false;
            }

            // With no OS names listed, only the architecture is tested; when names are listed, the
            // architecture is ignored.
            if (Oses.Count == 0)
            {
                return ChkArch(sdSystem);
            }

            // Each listed name is compared case-sensitively with the enum name of the system's OS
            // type. The count is the number of matching entries, so duplicates in Oses can make it
            // larger than one.
            var chkList = Oses.Where(os => sdSystem.OsType.ToString().Equals(os));


            var count = chkList.Count();

            // NotRunningOn inverts the test. For example, one listed name that matches gives a
            // count of 1, so RunningOn runs the children and NotRunningOn skips them.
            if (State == StateType.NotRunningOn)
                return count == 0;

            return count != 0;
        }

        private bool ChkArch(SdSystem sdSystem)
        {
            // ANDs the system architecture with the allowed bits. For example, IfArch Win64 (0x40)
            // with an architecture of 0x20 gives 0, which counts as not running on it.
            int archCk = (int)sdSystem.Architecture & (int)IfArch;

            if (State == StateType.NotRunningOn)
                return archCk == 0;

            return archCk != 0;
        }

        public enum StateType
        {
            RunningOn = 0,
            NotRunningOn = 1,
        }
    }

    public class IfProduct : IfCollector
    {
        public StateType State { get; set; }

        public SdProd.ProductShortName Product { get; set; }

        protected override bool AreCollectorsRun()
        {            
            // The product is looked up by its enum member name.
            bool found = SdProd.IsInstalled( Db, Product.ToString());

            if (State == StateType.Installed)
                return found;

            return !found;
        }

        public enum StateType
        {
            Installed = 0,
            NotInstalled = 1,
        }

    }
}
