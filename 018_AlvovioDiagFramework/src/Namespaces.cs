// Namespaces that the script engine's files import and that hold no type in this tree.
namespace Alvovio.Diag.Internal { }
namespace Alvovio.Diag.Framework.Internal { }
namespace Alvovio.Diag.Framework.Binder { }
namespace Alvovio.Diag.Framework.UI { }
namespace Alvovio.Diag.Text { }
namespace Alvovio.Diag.Configuration { }
namespace Alvovio.Help.Languages { }
namespace Alvovio.ITools { }
namespace Alvovio.Win32.Api { }
namespace Alvovio.Diag.Framework.SpecificScript { }
namespace Alvovio.Diag.Framework.ScriptStatus.Result { }
namespace Alvovio.Diag.BugFindersHelpers { }
namespace Alvovio.Diag.Databases.RegistryTable { }
