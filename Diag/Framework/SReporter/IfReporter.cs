/*
 * Base for conditional reporters. It holds child reporters as XAML content and runs them in order
 * only when the subclass test AreReportersRun passes, giving each child this node's parent. It has
 * no title of its own, reports under product scanning and takes its progress text from the first
 * child. Init does nothing and returns Ok, and Run returns Ok whether or not the children ran.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Text;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.SReporter
{
    using System.Windows.Markup;

    [ContentProperty("Reporters")]
    public abstract class IfReporter : ReporterBase
    {
        public override string ProgressOperation
        {
            get
            {
                // A null or empty list falls back to the base text. Otherwise only the first
                // child's text is shown, even if later children use other text.
                if (Reporters != null && Reporters.Count > 0)
                {
                    return Reporters[0].ProgressOperation;
                }
                return base.ProgressOperation;
            }
        }

        public override string Title
        {
            get { return string.Empty; }
        }

        public override CategoryType Category
        {
            get { return CategoryType.ProductScanning; }
        }

        public List<ReporterBase> Reporters { get; set; }

        protected override bool AddNameToSource
        {
            get { return true; }
        }

        protected IfReporter()
        {
            Reporters = new List<ReporterBase>();
        }

        public override SdCmdTbl.Status Run()
        {
            if (AreReportersRun() == false)
            {
                return SdCmdTbl.Status.Ok;
            }

            foreach (var reporter in Reporters)
            {
                reporter.SetParent(GetParent());
                reporter.Execute();
            }
            return SdCmdTbl.Status.Ok;
        }

        protected abstract bool AreReportersRun();

        protected override SdCmdTbl.Status Init()
        {
            return SdCmdTbl.Status.Ok;
        }
    }
}
