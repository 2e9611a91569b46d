/*
 * Base classes for reporters. ReporterWithPs pairs a reporter with its proactive-service reporter
 * and runs them as one. The autofix bases decide whether a found problem may be fixed, using a
 * command-line status override, the reporter's status and a database switch.
 * ReporterWithAutofix2<T> names its fix by type T and registers with SdFactory when a run ends in
 * a problem or warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.AutoFix;
using Globals = Alvovio.Help.Globals;


namespace Alvovio.Diag.Framework
{
    public abstract class ReporterWithPs<T,U> :Reporter where T : Reporter where U : PsReporter<T>
    {
        T _Reporter;
        U _PsReporter;

        public T Reporter
        {
            get { return _Reporter; }
            set { _Reporter = value; Associate(); }
        }

        public U PsReporter
        {
            get { return _PsReporter; }
            set { _PsReporter = value; Associate(); }
        }
        /// <summary>
        /// Both setters call this, so PsReporter is linked to Reporter whichever of the two is set
        /// first.
        /// </summary>
        void Associate()
        {
            if (PsReporter != null)
            {
                PsReporter.AssociatedReporter = Reporter;
            }
        }
    
        public override CategoryType Category
        {
            get {
                if (Reporter != null)
                   return Reporter.Category;
                 return CategoryType.None; }
        }

        /// <summary>
        /// Runs the inner reporter first, then the proactive-service one, each under this pair's
        /// parent. It returns Ok without looking at what either DirectCmd gives.
        /// </summary>
        public override SdCmdTbl.Status Run()
        {
            Status = SdRptTbl.StatusType.Running;
           
            if (Reporter != null)
            {
                Reporter.SetParent(GetParent());
                Reporter.DirectCmd(new ObjectName(), this);
            }

            if (PsReporter != null)
            {
                PsReporter.SetParent(GetParent());
                PsReporter.DirectCmd(new ObjectName(), this);
            }
           
            return SdCmdTbl.Status.Ok;
        }

        public override string Overview { get { return ""; } }
        public override string Problem { get { return ""; } }

        public override List<RptKb>     RptKbList { get { return new List<RptKb>(); } }
    }

    public static class AutofixUtils
    {
        public static bool IsAutofixFeatureEnabled
        {
            get
            {
                // Opens the database on every read. The switch counts as on when EnableAutofix was
                // never stored.
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    if (!DbVar.Get<bool>(db, "EnableAutofix", true))
                        return false;
                }
                return true;
            }
        }

        internal static bool CanFix(IReporterWithAutofix reporter)
        {
            // A status given on the command line is written into the reporter, so asking CanFix
            // can change its Status.
            if (ScGlobal.CmdLine.AllStatusType != ScGlobal.CmdLineParser.AllStatusTypeDefault)
            {
                reporter.Status = ScGlobal.CmdLine.AllStatusType;
            }
            // Helpful, Ok and Running leave nothing to fix. Any other status, such as Problem or
            // Warning, can be fixed.
            if (reporter.Status == SdRptTbl.StatusType.Helpful || reporter.Status == SdRptTbl.StatusType.Ok || reporter.Status == SdRptTbl.StatusType.Running)
                return false;
            return true;
        }
    }

    public abstract class ReporterWithAutofix : Reporter, IReporterWithAutofix
    {
        protected internal abstract bool CanFixNow { get; }
        public abstract string AutofixId { get; }

        /// <summary>
        /// The status test runs first, so its override applies even when CanFixNow is false.
        /// </summary>
        public virtual bool CanFix { get { return AutofixUtils.CanFix(this) && CanFixNow; } }
        public virtual string AutofixDll { get { return null; } }
    }

    public abstract class ParameterizedReporterWithAutofix : ParameterizedReporter, IReporterWithAutofix
    {
        protected internal abstract bool CanFixNow { get; }
        public abstract string AutofixId { get; }

        public bool CanFix { get { return AutofixUtils.CanFix(this) && CanFixNow; } }
        public virtual string AutofixDll { get { return null; } }
    }

    public abstract class ReporterWithAutofix2 : Reporter, IReporterWithAutofix, IReporterWithAutofixActions
    {
        public abstract string AutofixId { get; }
        public abstract string AutofixDll { get; }

        protected virtual bool CanFixNow { get { return AutofixUtils.IsAutofixFeatureEnabled; } }
        /// <summary>
        /// This ignores the reporter's status and checks only the database switch.
        /// </summary>
        public bool CanFix { get { return AutofixUtils.IsAutofixFeatureEnabled; } }
        public virtual ICollection<IDebugActionItem> AutofixActions { get { return null; } }
    }

    public abstract class ReporterWithAutofix2<T> : ReporterWithAutofix2 where T : Autofix2
    {
        /// <summary>
        /// The fix is named by T's full type name and the file name of its assembly's manifest
        /// module, such as "Fixes.dll".
        /// </summary>
        public sealed override string AutofixId { get { return typeof(T).FullName; } }
        public sealed override string AutofixDll { get { return typeof(T).Assembly.ManifestModule.Name; } }

        protected virtual bool IsReporterRegisterable
        {
            get
            {
                Type baseType = typeof(T).BaseType;
                // Registers only when the run found a problem or warning, and only when T's base
                // type is generic or T has none.
                return (Status == SdRptTbl.StatusType.Problem || Status == SdRptTbl.StatusType.Warning) && (baseType == null || baseType.IsGenericType);
            }
        }

        protected override void Done(SdCmdTbl.Status status, DateTime? actual_time)
        {
            if (IsReporterRegisterable)
                SdFactory.Register(this);
            base.Done(status, actual_time);
        }

        protected override object OnExecuteDeleteFromDb()
        {
            // Removes the registration made in Done before the base deletes the reporter from the
            // database.
            SdFactory.ClearInstance(this);
            return base.OnExecuteDeleteFromDb();
        }
    }

    public abstract class ReporterWin : Reporter
    {
        protected ReporterWin()
        {
            OS = Globals.PlatformId.Windows;
        }
    }
}
