// Namespaces that only 019's using directives name; they hold no types of their own.
namespace Alvovio.Help.SymLib { }
