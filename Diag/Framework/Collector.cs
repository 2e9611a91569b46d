/*
 * Declares the base types for script collectors: a plain collector command, a generic one whose
 * XAML content fills its Items list, and one that also holds views and writes them to the
 * command's database. DataFormatter is a separate command carrying a ForName string.
 */
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Windows.Markup;

namespace Alvovio.Diag.Framework
{
    public abstract class Collector : ScriptCmd, IStatement, INode
    {
        public Collector() { }
        public Collector(ScriptBackgroundWorker workerThread)
            : base(workerThread)
        {
        }
    }

    [ContentProperty("Items")]
    public abstract class Collector<T> : Collector where T : ScriptItem
    {
        public List<T> Items { get; set; }
        public Collector() {  Items = new List<T>(); }
    }

    public abstract class Collector<T, U> : Collector<T> where T : ScriptItem where U : SdvView
    {
        public List<U> Views { get; set; }
        public Collector() { Views = new List<U>(); }

        protected virtual void WriteViews()
        {
            // Passes the inherited Db to Write on the views through Iter.
            Views.Iter(v => v.Write(Db));
        }
    }

    public abstract class DataFormatter : ScriptCmd, IStatement, INode
    {
        public string ForName { get; set; }
    }
}
