namespace Alvovio.Help
{
	/// <summary>
	/// The agent-tools plugin: a plugin that also merges a product's menu items into its menu.
	/// </summary>
	public interface INatPlugin : IPlugin
	{
		void AgentToolsMenuAdd(ICustomMenuItems productMenuItems);
	}
}
