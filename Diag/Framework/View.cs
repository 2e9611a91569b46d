/*
 * Holds a view's source, an attached object and an assembly file name, plus children and a parent
 * that only the class itself can set.
 */
using System.Collections.ObjectModel;

namespace Alvovio.Diag.Framework
{
	public class View
	{
		public Collection<View> Children { get; private set; }
		public View Parent { get; private set; }
		public ObjectName Source { get; set; }
        public object ViewObject { get; set; }
        public string ViewObjectAssemblyFile { get; set; }

        public View()
		{
		}
	}
}
