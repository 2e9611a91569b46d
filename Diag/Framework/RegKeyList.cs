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
	public class RegKeyList: Section
	{
		public List<string> Keys { get; set; }		// registry keys to show
		public List<string> Values { get; set; }	// list of values for the key(s) (length should be > 0)
		public bool SubKeys { get; set; }			// show registry keys/values starting with the root and subkeys will be displayed
		public SystemView View { get; set; }		// 32/64-bit view

		public RegKeyList()
		{
			Keys = new List<string>();
			Values = new List<string>();
			View = SystemView.Native;
			Loaded += RegKeyList_Loaded;
		}

		void AddSubkeys()
		{
			List<string> keys = new List<string>();

			using (Db db = App.Current.Sdb.OpenDb())
			{
				foreach (string key in Keys)
				{
					keys.Add(key);

					try
					{
						StRegKey regkey = StRegKey.LookupByPath(db, key, View);
						AddSubkeys(db, keys, regkey);
					}
					catch
					{}
				}
			}

			// Keys is replaced by the flattened list, each requested key followed depth-first by
			// all its subkeys, so a later load would not expand it again.
			Keys = keys;
		}

		/// <summary>
		/// Recursion is depth-first; any failure while enumerating stops this branch only and keeps
		/// what was already added.
		/// </summary>
		void AddSubkeys(Db db, List<string> dest, StRegKey key)
		{
			try
			{
				foreach (StRegKey regkey in key.GetSubkeys(View))
				{
					dest.Add(StRegEnum.GetFullName(regkey.Hive) + @"\" + regkey.TraversedPath.KeyPath);
					AddSubkeys(db, dest, regkey);
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Handles the Loaded event.
		/// </summary>
		void RegKeyList_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire again when the element is re-attached; unhooking first keeps the key
			// paragraphs and tables from being appended a second time.
			Loaded -= RegKeyList_Loaded;
		
			// only when sub keys are requested and no values are defined
			if (SubKeys && Values.Count == 0)
				AddSubkeys();

			using (Db db = App.Current.Sdb.OpenDb())
			{
				foreach (string s in Keys)
				{
					StRegKey regkey = DisplayRegKey(db, s);

					// Values are shown only for keys that exist and were read without error.
					if (StRegKey.IsPresent(regkey) && regkey.Error == WinError.Success)
						AddRegValues(regkey);
				}
			}
		}

		protected StRegKey DisplayRegKey(Db db, string key)
		{
			ParagraphRegKey reg_key = new ParagraphRegKey(db, key, View);
			Blocks.Add(reg_key);

			return StRegKey.LookupByPath(db, key, View);
		}

		protected virtual void AddRegValues(StRegKey regKey)
		{
			bool empty = (Values.Count == 0);
			// Subkey values are read in the table only when SubKeys is set and value names exist,
			// matching the case where Keys was not expanded.
			bool from_subkeys = (SubKeys && (!empty));

			Blocks.Add(new TableRegValues(regKey, from_subkeys, (empty ? null : Values)));
		}
	}
}
