/*
 * Expands delimited variables in a string, "%" by default, with registry values. Each variable's
 * text gives a key path and a value name. The value is read from registry data already in the
 * database, or collected if it is not there yet. If any variable resolves to an empty value, the
 * whole result is empty, not partly expanded. The overload taking a command id also writes a
 * missing-marker log entry when that happens.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using Alvovio.Diag.Framework;
using Spec = Alvovio.Diag.Framework.SpecificScript;
using SdCmdLogTbl = Alvovio.Diag.Tables.SdCmdLogTbl;
using SdCmdLog = Alvovio.Diag.Tables.SdCmdLog;

namespace Alvovio.Diag.Os
{
    class ExpandFromReg
    {
        public static string Value(Db db, ExpandBy expandBy, string strValue)
        {
            return Value(db, expandBy, strValue, "%", "%");
        }

        public static string Value(Db db, ExpandBy expandBy, string strValue, string delimStart, string delimEnd)
        {
            var result = strValue;
            // ExpandBy.Value returns the input unchanged, without scanning for variables.
            if (expandBy != ExpandBy.Value)
            {
                // search for %% variables
                List<SdString.StrVar> strVarList = SdString.StrVarList(strValue, delimStart, delimEnd);

                // The view is worked out once and used for every variable in the string.
                SystemView? view = RegistryView(expandBy);
                foreach (var strVar in strVarList)
                {
                    // ExpandBy values other than the registry kinds leave Value unset, which
                    // then empties the result below.
                    if (view != null)
                        strVar.Value = GetRegValue(db, strVar.Var, view.Value);
                }

                // Concatenate the var values back together
                foreach (var strVar in strVarList)
                {
                    // For example, "%A%\%B%" where B cannot be read gives "", even if A resolved.
                    if (string.IsNullOrEmpty(strVar.Value))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // Replace substitutes every occurrence of the variable text, so a variable
                        // used twice is filled in both places.
                        result = result.Replace(strVar.VarInStr, strVar.Value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The registry view a registry kind of ExpandBy reads; null for the kinds that are not
        /// registry kinds.
        /// </summary>
        public static SystemView? RegistryView(ExpandBy expandBy)
        {
            switch (expandBy)
            {
                case ExpandBy.RegExpand64:
                case ExpandBy.UserRegistry64:
                    return SystemView.x64;
                case ExpandBy.RegExpand32:
                case ExpandBy.UserRegistry:
                    return SystemView.x86;
                case ExpandBy.RegAll:
                case ExpandBy.RegFileName:
                    return SystemView.Default;
                default:
                    return null;
            }
        }

        static string GetRegValue(Db db, string reg, SystemView systemView)
        {
            string value = string.Empty;
            // The text is split at its last backslash: the part before it is the key path, and the
            // part after it becomes the value name through the out parameter.
            string keyPath = reg.BisectAtLast('\\', out value);

            // Any exception from the lookup or the collection falls through to the empty return,
            // which callers treat as a missing value.
            try
            {
                // A value not collected yet is collected now.
                var regValue = StRegValue.LookupByPath(db, keyPath, value, systemView) ?? StRegValue.CollectValueOf(db, keyPath, value, systemView);
                return regValue.Value;
            }
            catch { }

            return "";
        }

        public static string Value(Db db, ExpandBy expandBy, string strValue, long cmdIdFk, ObjectName source)
        {
            var result = Value(db, expandBy, strValue);

            // The result is also empty when the input string itself is empty, so that case is
            // logged too.
            if (string.IsNullOrEmpty(result))
            {
                new SdCmdLog(cmdIdFk, source, SdCmdLogTbl.EntryType.REMarkerMissing, "Unable to expand type " + expandBy + " value: " + strValue).Write(db);
            }

            return result;
        }
    }
}
