/*
 * Create makes one DeleteRegValue action per value name, and every action shares RptDefs'
 * RegistryPath as its key. When an action runs, it picks the hive from the key's text, opens the
 * rest of the path for writing and deletes the value. It reports RanOk, or RanError when the key
 * does not open or anything throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// The autofix actions RptDefs offers for corrupt or missing definitions: delete the registry
    /// values named in AutofixDeleteRegValues (under RegistryPath) so LiveUpdate no longer uses
    /// them and fetches a fresh set.
    /// </summary>
    internal class RptDefAutofix
    {
        private readonly RptDefs _Rpt;

        internal RptDefAutofix(RptDefs rpt)
        {
            _Rpt = rpt;
        }

        /// <summary>
        /// Each call builds a new list in the order of AutofixDeleteRegValues, and the list is
        /// empty when there are no value names.
        /// </summary>
        internal ICollection<IDebugActionItem> Create()
        {
            var actions = new List<IDebugActionItem>();
            foreach (string value in _Rpt.AutofixDeleteRegValues)
            {
                actions.Add(new DeleteRegValue(_Rpt.RegistryPath, value));
            }
            return actions;
        }

        private class DeleteRegValue : DebugActionItem
        {
            private readonly string _Key;
            private readonly string _Value;

            internal DeleteRegValue(string key, string value) : base(DebugActionRebootType.NoActionOnReboot)
            {
                _Key = key;
                _Value = value;
            }

            public override string Name { get { return LtString.Format("RptDefs_DeleteRegValue_LT", _Key, _Value); } }
            public override string StatusText { get { return RunStatus.ToString(); } }

            protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
            {
                try
                {
                    int split = _Key.IndexOf('\\');
                    // Only a key that contains a backslash and starts with HKEY_CURRENT_USER (in
                    // any case) uses CurrentUser; every other key uses LocalMachine. For example,
                    // "HKEY_CURRENT_USER\Software\X" opens "Software\X" under CurrentUser.
                    RegistryKey hive = split < 0 || !_Key.StartsWith("HKEY_CURRENT_USER", StringComparison.OrdinalIgnoreCase) ? Registry.LocalMachine : Registry.CurrentUser;
                    // When the key has a backslash, the text up to the first one is always
                    // dropped, whatever it says. With no backslash, split is -1 and the whole key
                    // is used as the subkey path.
                    using (RegistryKey key = hive.OpenSubKey(_Key.Substring(split + 1), true))
                    {
                        if (key == null)
                            return SdCmdTbl.Status.RanError;
                        // Passing false makes an already missing value no error, so running the
                        // action again still gives RanOk.
                        key.DeleteValue(_Value, false);
                    }
                    return SdCmdTbl.Status.RanOk;
                }
                catch (Exception e)
                {
                    // Failures such as a denied write access are logged and turned into RanError
                    // rather than thrown.
                    e.ReportTo(ReportException.To.Log);
                    return SdCmdTbl.Status.RanError;
                }
            }
        }
    }
}
