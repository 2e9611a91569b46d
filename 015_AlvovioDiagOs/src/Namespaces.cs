// Namespaces that only the using directives of this part name; the types the files use from
// them live elsewhere.
namespace Alvovio.Diag.NetApi { }
namespace Alvovio.Diag.Framework.Sql_Conditions { }
namespace Alvovio.Diag.Framework.DiagApi { }
namespace Alvovio.Diag.Framework.ActiveDirectory { }
namespace Alvovio.Diag.Framework.Registry { }
namespace Alvovio.Diag.Framework.WinApi.IpHelper { }
namespace Alvovio.Diag.Framework.WinApi.NetworkListManager { }
