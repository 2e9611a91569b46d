/*
 * DcCommand is a class attribute that may appear more than once per class; DcCmdTypeLookup gives
 * TypeLookup its target and source assembly names, and DcCmd ties both together.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Help.Cmds
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
	public class DcCommand : Attribute { public DcCommand() {} }

	/// <summary>
	/// Lookup that relates types marked DcCommand between DataCollector.dll and DorbeTo.dll.
	/// </summary>
	public class DcCmdTypeLookup : TypeLookup<DcCommand> {
		protected override List<string> TargetAssemblies { get { return new List<string> { "DataCollector.dll" }; } }

		protected override List<string> SourceAssemblies { get { return new List<string> { "DorbeTo.dll" }; } }
	}

	public class DcCmd : TypeLookupImpl<DcCmdTypeLookup, DcCommand> {}
}
