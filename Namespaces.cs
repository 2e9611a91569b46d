// Namespaces that files of the program name in using directives and that hold no type of their own
// (their types live elsewhere or came from other assemblies); declared here so the directives resolve.

namespace LibWin.Api.Cmd { }
namespace Alvovio.Diag.Threading { }

namespace Alvovio.Diag.Cache { }
namespace Alvovio.Diag.Permissions { }
namespace Alvovio.Diag.Tables.Win { }
namespace Alvovio.Diag.Tables.Files { }
namespace Alvovio.Help.PInvoke { }
namespace Alvovio.Help.DB { }

namespace Alvovio.Diag.Framework.Xml { }
namespace Alvovio.Diag.Systeminformation { }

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

namespace RegistryCustomAction.Win32 { }
namespace Alvovio.Diag.Api { }
namespace Alvovio.Diag.Database.Reports.DownloadUpdate { }
namespace Alvovio.Diag.Database.Reports.Licensing { }
namespace Alvovio.Diag.Finder.FindUtil { }
namespace Alvovio.Diag.Framework.Crypto { }
namespace Alvovio.Diag.Framework.Customization { }
namespace Alvovio.Diag.Framework.SqlGenerators { }
namespace Alvovio.Diag.Framework.Win.MsiApi { }
namespace Alvovio.Diag.Framework.Win.NamedPipe { }
namespace Alvovio.Diag.Framework.WinApi.ServiceApi { }
namespace Alvovio.Diag.Js { }
namespace Alvovio.Diag.Products.Debug.WPP.ProvidersMF { }
namespace Alvovio.Diag.Tables.BFE.Win { }
namespace Alvovio.Diag.Tables.NAtpNet { }
namespace Alvovio.Diag.Tables.NFSW2000x { }
namespace Alvovio.Diag.Tables.PcTuneUp { }
namespace Alvovio.Diag.Tables.SymLastDefAck_ProductSettingInfo { }
namespace Alvovio.Diag.Tables.VulnativeSW { }
namespace Alvovio.Diag.Utils { }
namespace Alvovio.Diag.WinHelp.OsActions { }
namespace Alvovio.Help.SHS { }
namespace Alvovio.Help.Win { }

namespace Alvovio.Diag.NetApi { }
namespace Alvovio.Diag.Framework.Sql_Conditions { }
namespace Alvovio.Diag.Framework.DiagApi { }
namespace Alvovio.Diag.Framework.ActiveDirectory { }
namespace Alvovio.Diag.Framework.Registry { }
namespace Alvovio.Diag.Framework.WinApi.IpHelper { }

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

namespace Alvovio.Help.SymLib { }

namespace Alvovio.Diag.ComponentRegistry { }
namespace Alvovio.Diag.ConfidenceImplementation { }
namespace Alvovio.Diag.Framework.Algorithms { }
namespace Alvovio.Diag.Framework.Errors { }
namespace Alvovio.Diag.Framework.Ini { }
namespace Alvovio.Diag.Framework.Log { }
namespace Alvovio.Diag.Framework.Logging { }
namespace Alvovio.Diag.Framework.UiFw { }
namespace Alvovio.Diag.Global { }
namespace Alvovio.Diag.Gui { }
namespace Alvovio.Diag.IO { }
namespace Alvovio.Diag.Imaging { }
namespace Alvovio.Diag.RptMgr { }
namespace Alvovio.Diag.SymHelpPlugin { }
namespace Alvovio.Diag.Ui.Gui { }
namespace Alvovio.Diag.Ui.Net { }
namespace Alvovio.Diag.Ui.Net3.Controls { }
namespace Alvovio.Diag.Ui.Net3.Dlg { }
namespace Alvovio.Diag.Ui.Net3.Utility { }
namespace Alvovio.Diag.Ui.SymdiagXml { }
namespace Alvovio.Diag.Ui.UserControls { }
namespace Alvovio.Diag.UiShared { }
namespace Alvovio.Help.Data { }
namespace Alvovio.Help.Fw { }
namespace Alvovio.Linq { }
namespace Alvovio.Sylnk { }
namespace Alvovio.Util { }
namespace Alvovio.Diag.Fw { }
namespace Alvovio.Diag.Global.Help { }
namespace SharedUi3.Properties { }
namespace SymHelpShared { }
namespace Alvovio.Diag.Fw.FileSignature { }

namespace Alvovio.Diag.Useful { }

namespace Alvovio.Help.Reports { }
namespace Alvovio.Help.Memory { }
namespace Alvovio.Help.ExceptionReporting { }
namespace Alvovio.Help.Services { }
namespace Alvovio.Diag.Config { }
namespace Alvovio.Diag.DefineNS { }
namespace Alvovio.Diag.Helper { }
namespace Alvovio.Diag.Webrep { }
namespace Alvovio.Diag.Database.AppData { }
namespace Alvovio.Diag.Database.Sdconfig { }
namespace Alvovio.Diag.Framework.PrepareScript { }
namespace Alvovio.Diag.Framework.Query { }
namespace Alvovio.CarbonDiag.FileCollection.Blob { }
