// Namespaces that 003's files import and that hold no type of their own.
namespace LibWin.Api.Cmd { }
namespace Alvovio.Diag.Threading { }
