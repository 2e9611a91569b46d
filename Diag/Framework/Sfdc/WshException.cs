/*
 * Filters which error messages Ping may report.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework.Sfdc
{
    class WshException
    {
        static readonly List<string> _doNotSendExceptions = new List<string>()
        {
            "No matching entitlement found for this SymaccountUID"
        };

        /// <summary>
        /// Returns false if the message contains any listed phrase in any letter case, and true
        /// otherwise.
        /// </summary>
        internal static bool IsSent(string messg)
        {
            foreach (var item in _doNotSendExceptions)
            {
                if (messg.Contains(item, System.StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }
    }
}
