// Namespaces that files of this part name in usings and that hold nothing else.
namespace Alvovio.Diag.Useful { }
