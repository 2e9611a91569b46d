using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using Microsoft.Win32;

using Alvovio.Diag.Framework.WinApi;
using Registry = Microsoft.Win32.Registry;
using Path = System.IO.Path;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Wraps a WMI query for retrieval of system startup items.</summary>
            internal class StartupItemsCollector
            {
                #region Constants

                private const string WowRunKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";
                private const string WowRunOnceKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce";
                /// <summary>
                /// Shell column index passed to GetDetailsOf to read the file's description.
                /// </summary>
                private const int DetailedFileDescriptionPropertyId = 34;
                #endregion

                #region Fields defination

                public List<string> StartupItemsList { get; private set; }

                #endregion

                #region Constructor

                public StartupItemsCollector()
                {
                    this.StartupItemsList = new List<string>();
                    this.CollectData();
                }

                #endregion

                #region Private Methods

                /// <summary>Populates StartupItemsList with data </summary>
                private void CollectData()
                {
                    try
                    {
                        // WMI startup commands are gathered first. The WOW registry keys are added
                        // afterward, only when this process runs under WOW64.
                        ManagementClass wmiClass = new ManagementClass("Win32_StartupCommand");

                        foreach (ManagementObject queryObject in wmiClass.GetInstances())
                        {
                            // ToString throws if Command or Name is null. That exception ends the
                            // whole collection in the catch below.
                            string filePath = queryObject["Command"].ToString();
                            string itemName = queryObject["Name"].ToString();

                            if (string.IsNullOrEmpty(itemName))
                            {
                                continue;
                            }

                            string startupProcessName = this.GetFileDescription(filePath, itemName);

                            // Duplicates are checked by their text, with a case-sensitive
                            // List.Contains.
                            if (!this.StartupItemsList.Contains(startupProcessName))
                            {
                                this.StartupItemsList.Add(startupProcessName);
                            }
                        }

                        // The WOW keys are read only when this is a 32-bit process on a 64-bit OS.
                        // On that setup, WMI returns none of the 32-bit Run entries.
                        if (Framework.WinApi.Process.IsWow64Process(System.Diagnostics.Process.GetCurrentProcess()))
                        {
                            this.CollectWowData();
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }
                }

                /// <summary>Populates StartupItemsList with data from the 32bit hive</summary>
                private void CollectWowData()
                {
                    this.ProcessStartupItems(
                        this.ReadRegistryValueNames(Registry.LocalMachine, WowRunKey));
                    
                    this.ProcessStartupItems(
                        this.ReadRegistryValueNames(Registry.LocalMachine, WowRunOnceKey));
                    
                    this.ProcessStartupItems(
                        this.ReadRegistryValueNames(Registry.CurrentUser, WowRunKey));
                    
                    this.ProcessStartupItems(
                        this.ReadRegistryValueNames(Registry.CurrentUser, WowRunOnceKey));
                }

                /// <summary>Appends unique items, if any to StartupItemsList</summary>
                /// <param name="items">Collection of items to add</param>
                private void ProcessStartupItems(IEnumerable<string> items)
                {
                    foreach (string item in items)
                    {
                        if (!this.StartupItemsList.Contains(item))
                        {
                            this.StartupItemsList.Add(item);
                        }
                    }
                }

                /// <summary>Used for 32bit data retrieval, since WMI won't enumerate the 32bit portion of the registry</summary>
                /// <param name="hive">The registry hive to read from</param>
                /// <param name="keyName">The key whose values are read</param>
                /// <returns>The descriptions of the startup items found under the key</returns>
                private IEnumerable<string> ReadRegistryValueNames(RegistryKey hive, string keyName)
                {
                    List<string> values = new List<string>();
                    
                    // A 32-bit process that opens a Wow6432Node path directly reads those keys
                    // without further redirection.
                    using (RegistryKey subkey = hive.OpenSubKey(keyName))
                    {
                        if (null == subkey)
                        {
                            return values;
                        }

                        foreach (string valueName in subkey.GetValueNames())
                        {
                            // If a value is not a string, the null path falls back to the value
                            // name as the description.
                            values.Add(this.GetFileDescription(subkey.GetValue(valueName) as string, valueName));
                        }
                    }

                    return values;
                }

                /// <summary>Retrieves the detailed file description of the path after extracting the exe</summary>
                /// <param name="path"> Name and path of the executable. Extra paramaters acceptable.</param>
                /// <param name="defaultValue">An alternate value to be returned if the file description retrieval fails (this is the generic key value)</param>
                /// <returns> Returns detailed file description</returns>
                private string GetFileDescription(string path, string defaultValue)
                {
                    // The entry name is returned if the path is empty, the lookup throws, or the
                    // file has no description.
                    string fileDescription = defaultValue;

                    try
                    {
                        if (!string.IsNullOrEmpty(path))
                        {
                            // if there are parameters, drop them
                            // NOTE! This does NOT imply that subsequent segments are not part of the path, for paths with spaces but no quote on both ends
                            path = path.Split(new string[] { " /", " -", "\" " }, System.StringSplitOptions.RemoveEmptyEntries)[0].Trim(new char[] { '"' });
                            string description = this.GetFileDescription(AgentScripts.ExpandProgramPath(path));
                            if (!string.IsNullOrEmpty(description))
                            {
                                fileDescription = description;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }

                    return fileDescription;
                }

                /// <summary>Retrieves the detailed file description of the path</summary>
                /// <param name="path"> Name and path of the executable. </param>
                /// <returns> Returns detailed file description</returns>
                private string GetFileDescription(string path)
                {
                    Type shellAppType = Type.GetTypeFromProgID("Shell.Application");
                    object shell = Activator.CreateInstance(shellAppType);
                    if (null == shell)
                    {
                        throw new Exception("Shell32.Shell class could not be instantiated.");
                    }
                    // Shell.Application is reached through late binding. NameSpace takes the
                    // folder, ParseName takes the file name in that folder, and GetDetailsOf reads
                    // the given column.
                    object folder = shellAppType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new Object[] { Path.GetDirectoryName(path) });
                    if (null == folder)
                    {
                        throw new Exception("Shell32.Folder class could not be instantiated.");
                    }
                    Type folderType = folder.GetType();
                    object folderFile = folderType.InvokeMember("ParseName", System.Reflection.BindingFlags.InvokeMethod, null, folder, new object[] { Path.GetFileName(path) });
                    if (null == folderFile)
                    {
                        return null;
                    }
                    object result = folderType.InvokeMember("GetDetailsOf", System.Reflection.BindingFlags.InvokeMethod, null, folder, new object[] { folderFile, DetailedFileDescriptionPropertyId });

                    // If the result is not a string, null is returned and the caller uses the default name.
                    return result as string;
                }

                #endregion
            }
        }
    }
}
