/*
 * Plugin contract with Init, Load and Reload, each given an ObjectName source.
 */
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Help
{
	public interface IPlugin
	{
		void Init(ObjectName source);
		void Load(ObjectName source);
		void Reload(ObjectName source);
	}
}
