/*
 * Shared contracts for the script engine. They cover tree nodes that know their parent, statements
 * that execute, compound statements that hold child statements, value converters, temp-file
 * archiving, direct script commands, command status, display fonts, reporters that can autofix,
 * and hooks that add reports from a loaded script. A DiskSpace enum is also defined here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Alvovio.Diag.Framework.Binder;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Text;

namespace Alvovio.Diag.Framework
{
    public interface IFieldConverter
    {
        string Convert(object value);
    }

    public interface INode
    {
        INode GetParent();
        void SetParent(INode parent);
    }

    /// <summary>
    /// A compound statement is itself a statement, so compounds can nest inside one another.
    /// </summary>
    public interface ICompoundStatement : IStatement
    {
        NodeCollection<IStatement> Statements { get; }
    }

    public interface IStatement : INode
    {
        object Execute();
    }

    public interface ICollectSdTempFile
    {
        bool AllowExecutables { get; set; }
        long Archive(string file);
    }

    public interface IDirectScriptCmd
    {
        bool RunScriptCmd(Db db, ObjectName source);
    }

    public enum DiskSpace
    {
        None = 0,
        SpaceLessThan100MB = 1,
        SpaceLessThan200MB = 2,
        /// <summary>
        /// These aliases carry the same values as the names above, so LessThan100MB equals
        /// SpaceLessThan100MB when compared.
        /// </summary>
        LessThan100MB = SpaceLessThan100MB,
        LessThan200MB = SpaceLessThan200MB,
    }

    public interface IScriptCmdStatus
    {
        Db Db { get; }
        bool CanRun { get; }
        ObjectName Source { get; }
    }

    public interface IFontForDisplay
    {
        DisplayFont DisplayFont {get;set;}
    }
	
    public interface IReporterWithAutofix
    {
        bool CanFix {get;}
        string AutofixId {get;}
        string AutofixDll {get;}
        SdRptTbl.StatusType Status { get; set; }
    }

    public interface IReporterWithAutofixActions
    {
        ICollection<Alvovio.Help.IDebugActionItem> AutofixActions { get; }
    }


    public interface IAddReports
    {
        void Add( ScriptFileLoader scriptFileLoader, Script script, string scanGuid, string sourceFile);
    }
}
