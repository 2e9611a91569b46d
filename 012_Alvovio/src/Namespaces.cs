// Namespaces that only LicActRepair.xaml.cs's using directives name; nothing in the program is
// qualified by these names, so declaring them shadows nothing.
namespace Alvovio.Diag.Crl { }
namespace Alvovio.Diag.Crl.AMSMetadata { }
namespace Alvovio.Diag.Crl.AMSMetadata.v1._0 { }
namespace Alvovio.Diag.Crl.Actions { }
namespace Alvovio.Diag.Crl.CopyFiles { }
namespace Alvovio.Diag.Crl.CreateTask { }
namespace Alvovio.Diag.Crl.ExecuteAction { }
namespace Alvovio.Diag.Crl.ExtractNA { }
namespace Alvovio.Diag.Crl.GetFiles { }
namespace Alvovio.Diag.Crl.GetResourceMgr { }
namespace Alvovio.Diag.Crl.Github { }
namespace Alvovio.Diag.Crl.Github.Classes { }
namespace Alvovio.Diag.Crl.SDACrlRegister { }
namespace Alvovio.Diag.Crl.SDACrlResourceMgr { }
namespace Alvovio.Diag.Crl.SDACrlSvrConfig { }
namespace Alvovio.Diag.Crl.SDACrlSvrVerId { }
namespace Alvovio.Diag.Crl.SetKeyValue { }
namespace Alvovio.Diag.Framework.IO { }
namespace Alvovio.Diag.Storage { }
namespace Alvovio.Diag.Utility { }
