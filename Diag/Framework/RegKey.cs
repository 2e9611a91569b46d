/*
 * Shows one registry key with its values once the element loads. The Loaded handler detaches
 * itself, opens a Db, and adds a ParagraphRegKey heading for Key in View. It then passes the
 * looked-up key to AddRegValues, which subclasses override to choose the values table.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

using Alvovio.Diag;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Shows the specified registry key/values.
	/// </summary>
	public class RegKey: Section
	{
		public string Key { get; set; }				// required
		public SystemView View { get; set; }			// 32/64-bit view
		public List<string> Values { get; set; }		// optional values

		public RegKey()
		{
			Values = new List<string>();
			Loaded += RegKey_Loaded;
		}

		/// <summary>
		/// Handles the Loaded event.
		/// </summary>
		void RegKey_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= RegKey_Loaded;

			// The Db stays open only while the heading is built and the lookup runs; the values
			// table gets the StRegKey object rather than the Db.
			using (Db db = App.Current.Sdb.OpenDb())
			{
				AddRegValues(DisplayRegKey(db));
			}
		}

		protected StRegKey DisplayRegKey(Db db)
		{
			ParagraphRegKey reg_key = new ParagraphRegKey(db, Key, View);
			Blocks.Add(reg_key);

			// This is a separate lookup of the same path. When it yields null, the base
			// AddRegValues adds no table.
			return StRegKey.LookupByPath(db, Key, View);
		}

		protected virtual void AddRegValues(StRegKey regKey)
		{
			if (regKey != null)
				Blocks.Add(new TableRegValues(regKey, Values));
		}
	}
}
