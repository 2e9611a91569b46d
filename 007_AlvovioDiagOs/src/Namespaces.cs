// Namespaces that only the using directives of this part name; the types the files use from
// them live elsewhere.
namespace Alvovio.Diag.Cache { }
namespace Alvovio.Diag.Permissions { }
namespace Alvovio.Diag.Tables.Win { }
namespace Alvovio.Diag.Tables.Files { }
namespace Alvovio.Help.PInvoke { }
namespace Alvovio.Help.DB { }
