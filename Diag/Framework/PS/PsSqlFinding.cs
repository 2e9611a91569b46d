/*
 * PsDataTableFinding specialised for SqlFinding, adding no members of its own.
 */
using System.Data.SqlClient;

namespace Alvovio.Diag.Framework.PS
{
    public class PsSqlFinding : PsDataTableFinding<SqlFinding>
    {
    }
}
