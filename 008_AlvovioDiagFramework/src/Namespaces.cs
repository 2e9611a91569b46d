// Namespaces that only 008's (and 012's) using directives name; they hold no types of their own.
namespace Alvovio.Diag.Framework.Xml { }
namespace Alvovio.Diag.Systeminformation { }
