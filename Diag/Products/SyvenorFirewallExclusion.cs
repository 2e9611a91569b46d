/*
 * Describes one Syvenor firewall exclusion by a name and a process, both strings that can only be
 * set from inside the class.
 */
using System.Data.SqlClient;

using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Useful;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Represented a syvenor firewall exclusion.
    /// </summary>
    public class SyvenorFirewallExclusion
    {
        public string Name { get; private set; }
        public string Process { get; private set; }
    }
}
