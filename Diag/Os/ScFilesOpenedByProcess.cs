/*
 * For each name in ProcessList, finds every running process with that name and inserts one
 * OpenedFilesTbl row per object the process has open. Each row holds the handle ID, name, numeric
 * type and owner PID. ProcessList entries come from XAML child elements through the
 * ContentProperty attribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Registry;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Process = System.Diagnostics.Process;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Holds one process name as passed to Process.GetProcessesByName, which matches the name
    /// without path or .exe extension.
    /// </summary>
    public class ScOwnerProcess : ScriptItem
    {
       public string OwnerProcessName { get; set; }

        public ScOwnerProcess()
        { }
    }

    [ContentProperty( "ProcessList" )]
    public class ScFilesOpenedByProcess : Collector
    {
        public List<ScOwnerProcess> ProcessList { get; set; }

        public ScFilesOpenedByProcess()
            : base()
        {
            ProcessList = new List<ScOwnerProcess>();
        }

        public override string ProgressOperation
        {
            get { return @"ScFilesOpenedByProcessDescription_LT"; }
        }

        /// <summary>
        /// Demands unmanaged-code permission from callers before Run executes.
        /// </summary>
        [SecurityPermissionAttribute( SecurityAction.Demand, UnmanagedCode = true )]
        public override SdCmdTbl.Status Run()
        {
            foreach ( ScOwnerProcess operfects in ProcessList )
            {
                // Any exception while handling one name is swallowed and the loop moves on. Rows
                // already inserted for that name remain, and Run still returns Completed.
                try
                {
                    foreach ( Process proc in Process.GetProcessesByName( operfects.OwnerProcessName ) )
                    {
                        foreach ( OpenedObjectInfo objInfo in OpenedObjectInfo.GetObjectsOpenedBy( proc.Id ) )
                        {
                            WriteOpenedFileInfo( Db, objInfo );
                        }
                    }
                }
                catch{ }
            }
            return SdCmdTbl.Status.Completed;
        }

        void WriteOpenedFileInfo( Db db, OpenedObjectInfo objInfo )
        {
            // Each object is inserted through its own Sql instance; no transaction is opened here.
            using( Sql<OpenedFilesTbl> sql = new Sql<OpenedFilesTbl>( db ) )
            {
                sql
                    .AddField(OpenedFilesTbl.HandleID_LTH,  objInfo.HandleID)
                    .AddField(OpenedFilesTbl.ObjectName_LTH,objInfo.Name)
                    .AddField(OpenedFilesTbl.ObjectType_LTH,(int)objInfo.Type)
                    .AddField(OpenedFilesTbl.OwnerPID,      objInfo.OwnerID)
                    .Insert();
            }
        }
    }
}
