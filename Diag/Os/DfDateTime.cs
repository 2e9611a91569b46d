/*
 * Looks up the script item named by ForName and, when it is a registry value with exactly one uid,
 * reads that value's filetime and writes its tick count as a product setting named by Lookup. Any
 * exception is swallowed, and the result is Success in every case.
 */
using System;

using Alvovio.Diag.BugFindersHelpers;
using Alvovio.Diag.Framework;
using Spec = Alvovio.Diag.Framework.SpecificScript;
using SsRp = Alvovio.Diag.Framework.ScriptStatus.Result;
using Db = Alvovio.Diag.Databases.RegistryTable;
using ScriptItem = Alvovio.Diag.Framework.ScriptItem;
using SdCmdLogTbl = Alvovio.Diag.Tables.SdCmdLogTbl;
using SdEnvSettingTbl = Alvovio.Diag.Tables.SdEnvSettingTbl;
using SdProdSettingTbl = Alvovio.Diag.Tables.SdProdSettingTbl;
using SdProdSetting = Alvovio.Diag.Tables.SdProdSetting;
using Alvovio.Diag.Framework.Win;

namespace Alvovio.Diag.Os
{
    public class DfDateTime : DataFormatter
    {
        public enum ConversionType
        {
            Filetime
        }

        public ConversionType Conversion { get; set; }
        public string Lookup { get; set; }

        public override Tables.SdCmdTbl.Status Run()
        {
            try
            {
                ScriptItem scriptItem;
                if (ScriptItemList.TryGetValue(ForName, out scriptItem))
                {
                    var scRegValue = scriptItem as ScRegValue;
                    // A missing item or a count other than one writes nothing.
                    if (scRegValue.Uids.Count == 1)
                    {
                        var stregval = scRegValue.Uids[0];
                        var span = StRegValue.Lookup(Db, stregval.uid).FiletimeValue;
                        // The setting holds the tick count as decimal text, such as "864000000000"
                        // for one day.
                        new SdProdSetting(Lookup, span.Ticks.ToString(), ShortName, SdProdSettingTbl.Type.DataFormatter).Write(Db);
                    }
                }
            }
            catch (Exception) { }

            return Tables.SdCmdTbl.Status.Success; 
        }
    }
}
