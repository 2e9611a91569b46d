/*
 * An inline whose subclasses supply their text from a database.
 */
using System.Windows.Documents;
using System.Windows;

namespace Alvovio.Diag.Framework
{
    public abstract class FInline : Inline
    {
        public abstract string GetText(Db db);
    }
}
