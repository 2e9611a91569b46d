/*
 * Pluggable debug-options panel: control, key, title id, product filter and DebugModel loading.
 */
using Alvovio.Diag.Framework;
using System.ComponentModel;

namespace Alvovio.Help
{
	public interface IAdvancedDebugOptionsUi : INotifyPropertyChanged
	{
		object Control { get; }
		string Key { get; }
		string TitleLTID { get; }
		bool IsForProduct(string product_short_name);
		void LoadFrom(DebugModel model);
		DebugModel DebugSettings { get; }
	}
}
