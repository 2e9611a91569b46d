using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.DataCollector.FileSys;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// One path a file-system script item expanded to; InstanceName tells expansions apart.
    /// </summary>
    public class PathMap
    {
        public string Path { get; set; }
        public string InstanceName { get; set; }

        public PathMap() { }
        public PathMap(string path, string instanceName = null)
        {
            Path = path;
            InstanceName = instanceName;
        }
    }

    /// <summary>
    /// Script item naming a file-system path; CollectItem expands the path and hands it to the file
    /// info collector. The ids of the objects found are kept in ItemUIDs and put in the item's
    /// groups; the item's views are written by its collector.
    /// </summary>
    public abstract class FsScriptItem<V> : ScriptItem where V : SdvView
    {
        protected List<PathMap> _ExpandedPaths = new List<PathMap>();
        protected SdCmdTbl.Status _CmdStatus = SdCmdTbl.Status.Success;

        public string Path { get; set; }
        public SystemView SystemView { get; set; }
        public ExpandBy ExpandBy { get; set; }
        public List<string> Groups { get; set; }
        public List<V> Views { get; set; }
        public List<long> ItemUIDs { get; private set; }

        protected virtual SdGroupsTbl.ItemType ItemType { get { return SdGroupsTbl.ItemType.File; } }

        protected FsScriptItem()
        {
            Groups = new List<string>();
            Views = new List<V>();
            ItemUIDs = new List<long>();
        }

        public virtual void CollectItem(IFileInfoCollector collector, Collector scriptCmd, Dictionary<long, PathMap> outRelativePathMap = null)
        {
            _ExpandedPaths.Clear();
            // Without expansion the path is taken as written.
            string path = ExpandBy == default(ExpandBy) ? Path : Expand.Value(scriptCmd.Db, ExpandBy, Path);
            if (!string.IsNullOrEmpty(path))
                _ExpandedPaths.Add(new PathMap(path));

            foreach (PathMap exp_path in _ExpandedPaths)
            {
                scriptCmd.CheckForCancel();
                CollectPath(collector, scriptCmd, exp_path, outRelativePathMap);
            }
            AddGroups(scriptCmd.Db, Groups);
        }

        protected abstract void CollectPath(IFileInfoCollector collector, Collector scriptCmd, PathMap path, Dictionary<long, PathMap> outRelativePathMap);

        internal void AddGroups(Db db, ICollection<string> groups)
        {
            SdGroupsTbl.AddGroupsForItems(db, ItemType, ItemUIDs, groups);
        }

        public virtual SdCmdTbl.Status ResultCheck(Collector scriptCmd)
        {
            return _CmdStatus;
        }
    }

    public abstract class DirScriptItem<V> : FsScriptItem<V> where V : SdvView
    {
        public CollectType Collect { get; set; }
        public bool CollectFiles { get; set; }
        public List<string> ExcludeSubdirs { get; set; }

        protected override SdGroupsTbl.ItemType ItemType { get { return SdGroupsTbl.ItemType.Directory; } }

        protected DirScriptItem()
        {
            ExcludeSubdirs = new List<string>();
        }

        protected override void CollectPath(IFileInfoCollector collector, Collector scriptCmd, PathMap path, Dictionary<long, PathMap> outRelativePathMap)
        {
            var root_uids = new List<long>();
            collector.CollectDirectoriesInfo(path.Path, SystemView, ExcludeSubdirs, Collect, CollectFiles, root_uids);
            foreach (long uid in root_uids)
            {
                ItemUIDs.Add(uid);
                if (!CollectDir(scriptCmd, collector, uid)) break;
            }
        }

        /// <summary>
        /// Called for each directory found; returning false stops the rest of this item.
        /// </summary>
        protected virtual bool CollectDir(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
        {
            return true;
        }
    }

    public abstract class FileScriptItem<V> : FsScriptItem<V> where V : SdvView
    {
        public string ExcludeSubdir { get; set; }
        public Set<string> FileExtensions { get; set; }

        /// <summary>
        /// When above 0, only that many files are kept, the newest by MostRecentDateType first.
        /// </summary>
        public int MostRecent { get; set; }
        public FileDateType MostRecentDateType { get; set; }
        public bool DeleteAfterCollecting { get; set; }

        /// <summary>
        /// The first file the item found, 0 when none.
        /// </summary>
        public long FileUID { get { return ItemUIDs.Count > 0 ? ItemUIDs[0] : 0; } }

        protected override void CollectPath(IFileInfoCollector collector, Collector scriptCmd, PathMap path, Dictionary<long, PathMap> outRelativePathMap)
        {
            List<string> exclude = string.IsNullOrEmpty(ExcludeSubdir) ? null : new List<string> { ExcludeSubdir };
            IEnumerable<long> uids = collector.CollectFilesInfo(path.Path, SystemView, exclude, outRelativePathMap, path.InstanceName, FileExtensions);
            if (MostRecent > 0)
            {
                uids = uids.Select(uid => FileUtils.Lookup(scriptCmd.Db, uid)).Where(info => info != null)
                           .OrderByDescending(info => info.GetDate(MostRecentDateType)).Take(MostRecent).Select(info => info.UID).ToList();
            }

            foreach (long uid in uids)
            {
                if (!Accept(scriptCmd, uid)) continue;
                ItemUIDs.Add(uid);
                if (!CollectFile(scriptCmd, collector, uid)) break;
            }
        }

        /// <summary>
        /// Whether a file found is taken into the item.
        /// </summary>
        protected virtual bool Accept(ScriptCmd scriptCmd, long uid)
        {
            return true;
        }

        /// <summary>
        /// Called for each file taken; returning false stops the rest of this item.
        /// </summary>
        protected virtual bool CollectFile(ScriptCmd scriptCmd, IFileInfoCollector collector, long uid)
        {
            return true;
        }

        /// <summary>
        /// Deletes the collected file from the machine (DeleteAfterCollecting).
        /// </summary>
        protected void DeleteFile(IFileInfo info)
        {
            System.IO.File.Delete(info.NativePath);
        }
    }

    /// <summary>
    /// File item whose contents are collected; SizeLimit bounds the bytes taken.
    /// </summary>
    public abstract class FileContentsScriptItem<V> : FileScriptItem<V> where V : SdvView
    {
        public ulong SizeLimit { get; set; }
        public string ScriptCmdInfo { get; set; }

        protected override bool Accept(ScriptCmd scriptCmd, long uid)
        {
            IFileInfo info = FileUtils.Lookup(scriptCmd.Db, uid);
            return info == null || AcceptSize(info);
        }

        /// <summary>
        /// Whether a file of this size is collected; every size is by default.
        /// </summary>
        protected virtual bool AcceptSize(IFileInfo info)
        {
            return true;
        }
    }

    /// <summary>
    /// Runs each file-system item through one file info collector inside one transaction; the ids
    /// found go into ItemUIDs and the collector's groups, then the views are written.
    /// </summary>
    public abstract class FsCollectorBase<T, U, V> : Collector<T, U> where T : FsScriptItem<V> where U : SdvView where V : SdvView
    {
        public List<string> Groups { get; set; }
        public List<long> ItemUIDs { get; private set; }

        protected FsCollectorBase()
        {
            Groups = new List<string>();
            ItemUIDs = new List<long>();
        }

        protected virtual string ProgressText { get { return "CollectFiles_LT"; } }
        public override string ProgressOperation { get { return ProgressText; } }

        protected virtual void SetCollectorProperties(IFileInfoCollector collector)
        {
            collector.BackgroundWorker = BackgroundWorker;
            collector.ScriptCmd = this;
            collector.ProgressController = ScriptProgress;
        }

        protected virtual void PostCollect(IFileInfoCollector collector)
        {
        }

        /// <summary>
        /// Lets a collector rewrite an item's path before it is collected.
        /// </summary>
        protected virtual void ExpandPath(T item)
        {
        }

        public override SdCmdTbl.Status Run()
        {
            SdCmdTbl.Status status = SdCmdTbl.Status.Success;
            using (IFileInfoCollector collector = SdFactory.CreateArgs<IFileInfoCollector>(TranslationContext.CacheDb, Db))
            {
                SetCollectorProperties(collector);
                ResetProgress(ProgressModeType.CurrentOfMax, ProgressText, Items.Count);

                Sql.TransactionBegin(Db);
                try
                {
                    foreach (T item in Items)
                    {
                        status = item.Register(this, new ObjectName(this), status);
                        ExpandPath(item);
                        item.CollectItem(collector, this);
                        item.AddGroups(Db, Groups);
                        ItemUIDs.AddRange(item.ItemUIDs);
                        // An item that reports other than success sets the command's status; a
                        // later failing item replaces an earlier one.
                        SdCmdTbl.Status item_status = item.ResultCheck(this);
                        if (item_status != SdCmdTbl.Status.Success) status = item_status;
                        IncrementProgress();
                    }
                    PostCollect(collector);
                    WriteViews();
                    foreach (T item in Items)
                        foreach (V view in item.Views)
                            view.Write(Db);
                }
                finally
                {
                    Sql.TransactionEnd(Db);
                }
            }
            return status;
        }
    }

    public abstract class DirCollectorBase<T, U, V> : FsCollectorBase<T, U, V> where T : DirScriptItem<V> where U : SdvView where V : SdvView
    {
        protected override string ProgressText { get { return "CollectDirs_LT"; } }
    }

    public abstract class FileCollectorBase<T, U, V> : FsCollectorBase<T, U, V> where T : FileScriptItem<V> where U : SdvView where V : SdvView
    {
    }
}
