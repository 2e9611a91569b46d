/*
 * Provides static registry operations that log their progress through LoggingHelper. They are a
 * case-insensitive substring scan of uninstall-entry display names, a recursive key deletion with
 * a three-way result, and a lookup that returns a value name with the casing stored in the
 * registry. The scan and the deletion use the framework's RegKey wrappers. The value-name lookup
 * calls RegOpenKeyEx, RegEnumValue and RegCloseKey directly, with access flags that
 * GetSamDesiredFlags picks for the key's view.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Win32;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Central provider of registry tools intended to fix common issues.</summary>
            internal static class RegistryHelper
            {
                /// <summary>Searches the uninstall registry keys for entries containing a named substring.</summary>
                /// <param name="searchTerm">The string to search for.</param>
                /// <returns>A list of product names in the registry whose DisplayName contains the search term.</returns>
                public static List<string> ScanForInstalledProducts(string searchTerm)
                {
                    List<string> matchingProducts = new List<string>();

                    // The path carries its own HKLM prefix, so no separate hive is passed, and
                    // only the default view is opened.
                    Framework.Win.RegKey uninstallKey = Framework.Win.RegKey.Open(UNINSTALL_KEY, Framework.SystemView.Default);

                    foreach (Framework.Win.RegKey regSubkey in uninstallKey.Subkeys)
                    {
                        // Null entries in the enumeration are skipped outside the try, so they are
                        // never logged.
                        if (null == regSubkey)
                        {
                            continue;
                        }

                        // Each subkey is read inside its own try, so one unreadable entry is
                        // logged and the scan moves on to the next one.
                        try
                        {
                            Framework.Win.RegValue regValue = regSubkey.GetValue("DisplayName");
                            if (null == regValue)
                            {
                                continue;
                            }

                            string product = regValue.StringValue;
                            // Case is ignored under the invariant culture, so searching "tool"
                            // matches a DisplayName of "My Tool Suite". An empty search term
                            // matches every entry that has a DisplayName, and equal names from
                            // different subkeys are each added.
                            if (product.Contains(searchTerm, System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                matchingProducts.Add(product);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                        }
                    }

                    return matchingProducts;
                }

                /// <summary>Deletes the given key and all of its subkeys.</summary>
                /// <param name="hive">The given hive.</param>
                /// <param name="keyPath">The given key.</param>
                public static bool? DeleteRegistryKey(Framework.Win.RegHive hive, string keyPath)
                {
                    // Returns null when the key does not exist, true when the key itself was
                    // removed, and false when that removal failed or any step threw. A failure on
                    // a single subkey only logs a warning and does not change the result by
                    // itself.
                    try
                    {
                        LoggingHelper.LogNATEntry(
                            Framework.LtString.Format(
                                "LMI_REGISTRY_KEY_DELETE_START_LT",
                                Framework.Win.StRegEnum.GetShortName(hive),
                                keyPath),
                            Tables.SdCmdLogTbl.EntryType.Trace);

                        Framework.Win.WritableRegKey key = Framework.Win.WritableRegKey.Open(
                            hive,
                            keyPath,
                            Framework.SystemView.Default,
                            Framework.Win.WritableRegKey.DesiredAccess.AllAccess,
                            false);

                        // A missing key is logged at Info level, and the null return lets callers
                        // tell "nothing to delete" apart from a failed deletion.
                        if (null == key)
                        {
                            LoggingHelper.LogNATEntry(
                            Framework.LtString.Format(
                                "LMI_REGISTRY_KEY_DELETE_NOT_FOUND_LT",
                                Framework.Win.StRegEnum.GetShortName(hive),
                                keyPath),
                            Tables.SdCmdLogTbl.EntryType.Info);

                            return null;
                        }

                        // delete subkeys, then the key
                        foreach (string subkey in key.SubkeyNames)
                        {
                            // The loop goes on past a subkey that fails, so every subkey is tried
                            // before the key itself.
                            if (!key.DeleteSubkeyTree(subkey))
                            {
                                LoggingHelper.LogNATEntry(
                                    Framework.LtString.Format(
                                    "LMI_REGISTRY_KEY_DELETE_FAILED_LT",
                                    Framework.Win.StRegEnum.GetShortName(hive),
                                    keyPath,
                                    string.Format("Subkey {0} could not be deleted.", subkey)),
                                    Tables.SdCmdLogTbl.EntryType.Warning);
                            }
                        }

                        // The result of this call alone becomes the method's return value.
                        bool deleted = key.DeleteSelf();

                        if (deleted)
                        {
                            LoggingHelper.LogNATEntry(
                            Framework.LtString.Format(
                                "LMI_REGISTRY_KEY_DELETE_SUCCESS_LT",
                                Framework.Win.StRegEnum.GetShortName(hive),
                                keyPath),
                            Tables.SdCmdLogTbl.EntryType.Success);
                        }
                        else
                        {
                            // The failure token takes a third argument: the subkey loop passes a
                            // description, this branch an empty string, and the catch the
                            // exception message.
                            LoggingHelper.LogNATEntry(
                            Framework.LtString.Format(
                                "LMI_REGISTRY_KEY_DELETE_FAILED_LT",
                                Framework.Win.StRegEnum.GetShortName(hive),
                                keyPath,
                                string.Empty),
                            Tables.SdCmdLogTbl.EntryType.Error);
                        }

                        return deleted;
                    }
                    catch (System.Exception ex)
                    {
                        LoggingHelper.LogNATEntry(
                            Framework.LtString.Format(
                                "LMI_REGISTRY_KEY_DELETE_FAILED_LT",
                                Framework.Win.StRegEnum.GetShortName(hive),
                                keyPath,
                                ex.Message),
                            Tables.SdCmdLogTbl.EntryType.Error);

                        return false;
                    }
                }

                /// <summary>Returns the unmodified value name under the given key.</summary>
                /// <param name="parent">The key containing the value.</param>
                /// <param name="valueName">The case-insensitive value name to retrieve.</param>
                public static string GetUnmodifiedValueName(Framework.Win.RegKey parent, string valueName)
                {
                    // Enumerates the key's values by index and stops at the first name equal to
                    // valueName when case is ignored, keeping the registry's own casing. Asking
                    // for "displayname" returns "DisplayName" if that is how the value is stored.
                    // A null or empty result falls back to valueName.
                    string keyPath = parent.Path.KeyPath;
                    // The hive is turned into its predefined handle so that keyPath can be opened
                    // relative to it.
                    IntPtr keyHandle = Framework.Win.StRegEnum.ToHandle(parent.Path.Hive);
                    IntPtr subkeyHandle;
                    uint index = 0;
                    string foundValueName = valueName;

                    Framework.WinApi.Registry.RegOpenKeyEx(keyHandle, keyPath, 0, GetSamDesiredFlags(parent.View), out subkeyHandle);

                    // Enumeration stops at the first result other than Success, which includes
                    // passing the last value. Each call overwrites foundValueName through the out
                    // parameter.
                    while (Framework.Win.WinError.Success == Framework.WinApi.Registry.RegEnumValue(subkeyHandle, index, out foundValueName))
                    {
                        // Both sides are upper-cased with the invariant culture so the match does
                        // not depend on the current culture.
                        if (!string.IsNullOrEmpty(foundValueName) && foundValueName.ToUpperInvariant().Equals(valueName.ToUpperInvariant()))
                        {
                            // case-insenstive, equivalent name matched
                            break;
                        }

                        ++index;
                    }

                    // The handle opened above is closed whether or not a match was found.
                    Framework.WinApi.Registry.RegCloseKey(subkeyHandle);

                    return string.IsNullOrEmpty(foundValueName) ? valueName : foundValueName;
                }

                /// <summary>Returns access flags for the given view.</summary>
                private static Framework.WinApi.Registry.RegistrySam GetSamDesiredFlags(Framework.SystemView view)
                {
                    // QueryValue is the only access right requested, which is what value
                    // enumeration needs.
                    Framework.WinApi.Registry.RegistrySam samDesired = Framework.WinApi.Registry.RegistrySam.QueryValue;
                    bool isOs64 = Framework.SdOs.OsArchitecture.X64 == Framework.App.Current.Architecture;

                    // On a 64-bit OS the Default view maps to the 64-bit registry and every other
                    // view to the 32-bit one. On any other architecture no view flag is added.
                    if (isOs64)
                    {
                        samDesired |= (view == Framework.SystemView.Default) ?
                            Framework.WinApi.Registry.RegistrySam.Wow64_64Key :
                            Framework.WinApi.Registry.RegistrySam.Wow64_32Key;
                    }

                    return samDesired;
                }

                /// <summary>The uninstall key containing application inventory.</summary>
                private static string UNINSTALL_KEY = @"HKLM\Software\Microsoft\Windows\CurrentVersion\Uninstall";
            }
        }
    }
}
