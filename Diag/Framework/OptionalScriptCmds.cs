/*
 * Collects the optional commands and optional script files declared by every plugin into two
 * tables, each mapping a key to whether it is enabled. It then decides whether a given statement
 * or script file may run. Initialize must run before IsExecutable or IsExecutableFile; with empty
 * tables, every optional item counts as unregistered and is allowed. Duplicate, ignored, inserted
 * and unregistered items are recorded as SdCmdLog entries in the database passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.ScriptEngine;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
	public class OptionalScriptCmds
	{
		private Db _Db;
		//Used to show that these commands were found so we can search for typos when a user thinks they are
		// not working.
		private readonly Dictionary<string, bool> _OptionalCommands = new Dictionary<string, bool>();
		/// <summary>
		/// Keys are the lowercased text of an OptionalScriptFile, so two files whose text differs
		/// only in case collide.
		/// </summary>
		private readonly Dictionary<string, bool> _OptionalFiles = new Dictionary<string, bool>();

		internal OptionalScriptCmds(Db db)
		{
			_Db = db;
		}

		internal void Initialize()
		{
			foreach (var plugin in Globals.PelnoFenucts.Current.Plugins)
			{
				if (plugin.Value.OptionalScripts != null)
				{
					foreach (var os in plugin.Value.OptionalScripts)
					{
						foreach (var cmd in os.Commands)
						{
							var osf = cmd as OptionalScriptFile;

							if (osf == null)
							{
								// The first registration of a name wins. A later duplicate is only
								// logged, so if one plugin enables "X" and another disables it,
								// "X" stays enabled.
								if (_OptionalCommands.ContainsKey(cmd.Name))
								{
									new SdCmdLog(new ObjectName(),
												 SdCmdLogTbl.EntryType.AddingOptionalScriptError,
                                                 string.Format("Found duplicate OptionalScript:  Title: {0}, Command: {1}", os.Title, cmd)
                                        ).Write(_Db);
								}
								else
								{
									_OptionalCommands.Add(cmd.Name, os.IsEnabled);
								}
							}
							else
							{
								// Files use the same lowercased key that IsExecutableFile rebuilds
								// for its lookup.
								if (_OptionalFiles.ContainsKey(osf.ToString().ToLower()))
								{
									new SdCmdLog(new ObjectName(),
												 SdCmdLogTbl.EntryType.AddingOptionalScriptError,
												 string.Format("Found duplicate OptionalScriptFile:  Title: {0}, ResourceFile: {1}, Name: {2}, ForProduct: {3}",
                                                 os.Title, osf.ResourceFile, osf.Name, osf.ForProduct))
										.Write(_Db);
								}
								else
								{
									_OptionalFiles.Add(osf.ToString().ToLower(), os.IsEnabled);
								}
							}
						}
					}
				}
			}

			// The summary is written only when at least one command or file was registered.
			if (_OptionalCommands.Count == 0 && _OptionalFiles.Count == 0)
			{
				new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.AddingOptionalScriptError, @"No Optional commands were found").Write(_Db);
			} else
			{
				WriteCommandsToLog();
			}
		}

		private void WriteCommandsToLog()
		{
			var enabled = new System.Text.StringBuilder();
			var disabled = new System.Text.StringBuilder();

            AddOptionalCommands(enabled, disabled);
            AddOptionalFiles(enabled, disabled);

			// Disabled items are listed before enabled ones. Both sections are written even when
			// one is empty.
			var writeToLog = new System.Text.StringBuilder();
			AddToStr(writeToLog, "Optional commands that are disabled: ", disabled);
			AddToStr(writeToLog, "Optional commands that are enabled: ", enabled);

			// The summary uses the AddingOptionalScriptError entry type like the duplicate
			// messages above.
			new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.AddingOptionalScriptError,
			                 writeToLog.ToString()).Write(_Db);
		}

        private void AddOptionalCommands(System.Text.StringBuilder enabled, System.Text.StringBuilder disabled)
        {
			foreach (var kvpair in _OptionalCommands)
			{
			    var nextCmd = string.Format(" OptionalScriptCmd:{0},", kvpair.Key);
			    var isEnabled = kvpair.Value;

			    if (!isEnabled)
			    {
			        disabled.AppendLine(nextCmd);
			    }
			    else if (isEnabled == true)
			    {
			        enabled.AppendLine(nextCmd);
			    }
			}
            
        }

        private void AddOptionalFiles(System.Text.StringBuilder enabled, System.Text.StringBuilder disabled)
        {
            foreach (var kvpair in _OptionalFiles)
            {
                var nextCmd = string.Format(" OptionalScriptFile: {0}", kvpair.Key);
                var isEnabled = kvpair.Value;

                if (!isEnabled)
                {
                    disabled.AppendLine(nextCmd);
                }
                else if (isEnabled == true)
                {
                    enabled.AppendLine(nextCmd);
                }
            }
        }

        private void AddToStr(System.Text.StringBuilder destStr, string title, System.Text.StringBuilder source)
	    {
            // A blank line goes only between sections, never before the first one.
            if (0 < destStr.Length)
	        {
	            destStr.AppendLine();               
	        }
            destStr.AppendLine(title);
            destStr.AppendLine(source.ToString());   
	    }


		internal bool IsExecutable(ScriptCmd statement)
		{
			const bool isEnabled = true;

			// Non-optional statements always run and are not logged.
			if (!statement.IsOptional)
			{
				return true;
			}

			// Commands are matched on the exact text of the statement's Source, with no
			// lowercasing, unlike file keys.
			var source = statement.Source.ToString();
			bool ic;
			if (_OptionalCommands.TryGetValue(source, out ic))
			{
				if (!ic)
				{
					new SdCmdLog(new ObjectName(),
						SdCmdLogTbl.EntryType.OptionalCmdIgnored,
						source).Write(_Db);

					return false;
				}

				if (ic == isEnabled)
				{
					new SdCmdLog(new ObjectName(),
						SdCmdLogTbl.EntryType.OptionalCmdInserted,
						source).Write(_Db);
	                return true;
				}
            }
            else
			{
				// An optional command that no plugin registered is logged as not registered but
				// still runs.
				new SdCmdLog(new ObjectName(),
						SdCmdLogTbl.EntryType.OptionalCmdNotRegistered,
						source).Write(_Db);
			}

			return true;
		}

        internal bool IsExecutableFile(SdProdScriptFile scriptFile)
        {
            const bool isEnabled = true;

            // The key is rebuilt from the file name without its directory, the resource name and
            // the product, so it matches the registered ResourceFile only by file name.
            var scriptKey = new OptionalScriptFile(Path.GetFileName(scriptFile.ResourceFile), scriptFile.ResourceName, scriptFile.ForProduct);

            bool ic;
            if (!_OptionalFiles.TryGetValue(scriptKey.ToString().ToLower(), out ic))
            {
                // Unregistered files run, and this is written only to the debug log, not to the
                // database.
                DebugLog.Current.Write(DebugLog.EntryType.Information, string.Format("Not in _OptionalFiles: {0}", scriptKey));
                return true;
            }

            DebugLog.Current.Write(DebugLog.EntryType.Information, string.Format("In _OptionalFiles: {0}, State: {1}", scriptKey, ic));

            // A disabled file is logged as ignored and skipped.
            if (!ic)
            {
                new SdCmdLog(new ObjectName(),
                    SdCmdLogTbl.EntryType.OptionalCmdIgnored,
                    scriptKey.ToString()).Write(_Db);

                return false;
            }

            if (ic == isEnabled)
            {
                new SdCmdLog(new ObjectName(),
                    SdCmdLogTbl.EntryType.OptionalCmdInserted,
                    scriptKey.ToString()).Write(_Db);
                return true;
            }

            return true;
        }
    }
}
