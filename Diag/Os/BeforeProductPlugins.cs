/*
 * Gathers core operating-system data before product plugins run, using collectors that do their
 * slow PreCollect work in parallel and their Collect work in sequence. Load starts with ScDrives,
 * appends the collectors from IMinimalOsCollectors, and calls RunParallelTasks. That method queues
 * every PreCollect, plus six XmlSerializer constructions, on one pool. While waiting, it logs each
 * collector as it finishes. If any serializer construction threw, the first error is reported, the
 * app is marked as having a broken .NET, and the Collect phase is skipped. Load then sends OsInfo
 * and records the execution and temp directories. Collector State moves from Completed to Logged,
 * and the exception list is shared across pool threads.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Help.DC;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Help help to pre-populate SytHelp a context with data essentials
	/// </summary>
	public class BeforeProductPlugins : Alvovio.Help.IPlugin
	{
		private ObjectName _ObjectName;
		/// <summary>
		/// Starts with only the drive collector; Load appends the rest, so every collector in this
		/// list takes part in both PreCollect and Collect.
		/// </summary>
		private readonly List<MultiThreadCollector> _MultiThreadCollectors = new List<MultiThreadCollector> { new ScDrives() };

		delegate void Action();

		/// <summary>
		/// Runs fn and stores any exception instead of letting it escape a pool thread; the lock is
		/// needed because several pool tasks can add at the same moment.
		/// </summary>
		void CompileXmlSerializer(Action fn)
		{
			try
			{
				fn();
			}
			catch (Exception ex)
			{
				lock (exceptions)
				{
					exceptions.Add(ex);
				}
			}
		}

		public void Init(ObjectName source)
		{
		}

		public void Reload(ObjectName source)
		{
			RunParallelTasks(source);
		}
		public void Load(ObjectName source)
		{
			// A fresh ObjectName is kept in the field because every collector's Collect call in
			// RunParallelTasks receives this same instance.
			_ObjectName = new ObjectName();
			_MultiThreadCollectors.AddRange(SdFactory.Create<IMinimalOsCollectors>().MultiThreadCollectors);
			RunParallelTasks(source);
			OsInfo.Current.ReplaceFirstOccurrence = false;
			OsInfo.Current.Send();
			MapExecutionDir();
		}
		/// <summary>
		/// Written only from CompileXmlSerializer and read after the pool has finished, so its
		/// count decides whether the Collect phase runs.
		/// </summary>
		List<Exception> exceptions = new List<Exception>();
		void RunParallelTasks(ObjectName source)
		{
			SymThreadPool pool = new SymThreadPool(32);

			foreach (MultiThreadCollector threadlocal_collector in _MultiThreadCollectors)
			{
				pool.Begin((SymThreadPool p) =>
					{         
						threadlocal_collector.PreCollect();
					});
            }

			//Just going to throw these serializers in for bonus points
			pool.Begin((SymThreadPool p) =>
				{						
					// Each serializer is built only to force its creation for that type ahead of
					// later use; the instance is discarded, so only a thrown exception matters.
					CompileXmlSerializer(
						() =>
						{
							new XmlSerializer(typeof(CurrentCulture));
						});
				});

			pool.Begin((SymThreadPool p) =>
				{
				CompileXmlSerializer(						
						() =>
						{
							new XmlSerializer(typeof(SystemInformation));
						});
				});

			pool.Begin((SymThreadPool p) =>
			{
				CompileXmlSerializer(						
						() =>
						{
							new XmlSerializer(typeof(Memory));
						});
				});

			pool.Begin((SymThreadPool p) =>
			{
				CompileXmlSerializer(						
						() =>
						{
							new XmlSerializer(typeof(DotNet));
						});
				});

			pool.Begin((SymThreadPool p) =>
			{
				CompileXmlSerializer(						
						() =>
						{
							new XmlSerializer(typeof(SdSystem));
						});
				});

			pool.Begin((SymThreadPool p) =>
			{
				CompileXmlSerializer(						
					() =>
					{
						new XmlSerializer(typeof(PageFile));
					});
			});

			// Each 250 ms poll that finds tasks still running logs the collectors finished so far,
			// so their entries reach the database while the others keep working.
			while (!pool.Wait(250))
			{
				LogThreadStatusChanges();
			}
 
			// Catches collectors that completed after the last poll but before Wait returned true.
			LogThreadStatusChanges();

			// One failed serializer build is enough to skip Collect for all collectors; only the
			// first exception is reported.
			if (exceptions.Count > 0)
			{
				exceptions[0].ReportToAlvovio();
				App.Current.IsBrokenDotNet = true;
			}
			else
			{
				// Collect runs on this thread in list order, after every PreCollect has finished.
				foreach (MultiThreadCollector collector in _MultiThreadCollectors)
				{
					collector.Collect(_ObjectName);
				}

				SdFactory.Create<IMinimalOsCollectors>().RunCollectors();
			}
		}

		/// <summary>
		/// Called repeatedly during the wait loop and once after it; the Logged state keeps these
		/// calls from writing the same collector twice.
		/// </summary>
		void LogThreadStatusChanges()
		{
			// Only collectors whose PreCollect has completed are taken, and each is then moved to
			// Logged, so no collector is logged twice.
			List<MultiThreadCollector> colectorsPrecollected = _MultiThreadCollectors.FindAll(p => p.State == MultiThreadCollector.StateType.Completed);
			if (colectorsPrecollected.Count > 0)
			{
				// Without an open user database the method returns without changing any state, so
				// these collectors stay Completed and are logged on a later call.
				if (Globals.UserSdb.Current == null || Globals.UserSdb.Current.Sdb == null)
				{
					return;
				}

				ObjectName objectName = new ObjectName();

				using (var db = Globals.UserSdb.Current.OpenDb())
				{
					// All log rows from this pass are written inside one transaction.
					Alvovio.Diag.Framework.Sql.TransactionBegin(db);
					foreach (MultiThreadCollector c in colectorsPrecollected)
					{
						if (c.SdCmdLog != null)
						{
							c.SdCmdLog.Write(db);
						}
						// Adds a CmdInfo row for each collector, giving its class name and the
						// seconds its PreCollect ran.
						new Alvovio.Diag.Tables.SdCmdLog(objectName, Alvovio.Diag.Tables.SdCmdLogTbl.EntryType.CmdInfo, string.Format("Collector {0}'s PreCollect() completed in {1} seconds", c.GetType().Name, c.GetSecondsRan())).Write(db);
						c.State = MultiThreadCollector.StateType.Logged;
					}
					Alvovio.Diag.Framework.Sql.TransactionEnd(db);
				}
			}

	
		}

		void WfDrives(SymThreadPool pool)
		{
		}

		void WfSystemInformation(SymThreadPool pool)
		{			
		}

		void WfOsInfo(SymThreadPool pool)
		{			
		}
		internal void MapExecutionDir()
		{
			// Does nothing once the UI is closing; otherwise it stores directory info for two
			// folders and links each stored object id to a fixed name through an FsRegMap row.
			if (SdFactory.Return<Globals.IUiProperties>().IsClosing)
			{
				return;
			}
			string executionDir = Globals.SymHelpProperties.Current.ExecutionDir;
			string privateTempDir = Globals.SymHelpProperties.Current.PrivateTempDir.Path;

			using (Db db = Globals.UserSdb.Current.OpenDb())
			{
				FileInfoCollector fileInfoCollector = new FileInfoCollector(db);
				long ObjId = fileInfoCollector.CollectDirectoryInfo(executionDir, SystemView.Normal);
                new Alvovio.Diag.Tables.FsRegMap("App.Current.ExecutionDir", ObjId, Alvovio.Diag.Tables.FsRegMapTbl.LinkType.File, SystemView.Normal, "SymHelp").Write(db);
				ObjId = fileInfoCollector.CollectDirectoryInfo(privateTempDir, SystemView.Normal);
                new Alvovio.Diag.Tables.FsRegMap("App.Current.PrivateTempDir", ObjId, Alvovio.Diag.Tables.FsRegMapTbl.LinkType.File, SystemView.Normal, "SymHelp").Write(db);
            }
		}
	}
}
