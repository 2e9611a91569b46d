using System;
using System.Collections.Generic;
using System.Windows.Markup;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Scan-script command that copies registry keys into the report through RegistryCollector.
	/// In XAML, child elements become the Keys list.
	/// </summary>
	[ContentProperty("Keys")]
	public class ScRegKeys : Collector
	{
		public List<ScRegKey> Keys { get; private set; }

		public override string ProgressOperation
		{
			get { return "ScRegKeysDescription_LT"; }
		}

		public ScRegKeys()
		{
			Keys = new List<ScRegKey>();
		}

		/// <summary>
		/// Collects each key in turn; a key that throws is logged and the rest still run.
		/// </summary>
		public override SdCmdTbl.Status Run()
		{
			SdCmdTbl.Status status = SdCmdTbl.Status.Success;
			RegistryCollector collector = new RegistryCollector(this);
			foreach (ScRegKey key in Keys)
			{
				CheckForCancel();
				try
				{
					key.CollectInto(this, collector);
					status = key.Register(this, new ObjectName(this), status);
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception e)
				{
					Log(e, false, "ScRegKey " + key.Key);
					status = SdCmdTbl.Status.RanError;
				}
			}
			return status;
		}
	}

	/// <summary>
	/// One registry key to collect: the key alone, with its values, with its whole subtree, or
	/// its named values.
	/// </summary>
	public class ScRegKey : ScriptItem
	{
		public enum CollectType
		{
			/// <summary>The key itself.</summary>
			NormalKey,
			/// <summary>The key and its values.</summary>
			KeyValues,
			/// <summary>The key, its values and all its subkeys with theirs.</summary>
			SubKeys,
			/// <summary>Every key and value of the subtree.</summary>
			AllValues,
			/// <summary>The key's named values.</summary>
			AllNamed,
		}

		public string Key { get; set; }
		public SystemView SystemView { get; set; }
		public CollectType Collect { get; set; }
		public ExpandBy ExpandBy { get; set; }
		/// <summary>Also store the key's security descriptor (NormalKey, KeyValues and SubKeys).</summary>
		public bool CollectPermissions { get; set; }
		public List<ViewRegKey> Views { get; private set; }
		/// <summary>Uids of the stored key rows (one a view).</summary>
		public List<long> Uids { get; private set; }

		public ScRegKey()
		{
			Views = new List<ViewRegKey>();
			Uids = new List<long>();
			Collect = CollectType.KeyValues;
		}

		/// <summary>The key path with its placeholders expanded.</summary>
		internal static string Expand(Db db, ExpandBy expandBy, string path)
		{
			if (expandBy == default(ExpandBy))
			{
				return path;
			}
			if (expandBy == ExpandBy.RegExpand64 || expandBy == ExpandBy.RegExpand32)
			{
				return ExpandFromReg.Value(db, expandBy, path);
			}
			return Environment.ExpandEnvironmentVariables(path);
		}

		internal void CollectInto(ScriptCmd cmd, RegistryCollector collector)
		{
			string path = Expand(cmd.Db, ExpandBy, Key);
			// Only CollectKey takes both views at once; the other kinds run once a view.
			SystemView[] views = (Collect == CollectType.AllValues || Collect == CollectType.AllNamed) && SystemView == SystemView.Both
				? new[] { SystemView.CurrentView, SystemView.OppositeView } : new[] { SystemView };
			foreach (SystemView view in views)
			{
				long uid;
				switch (Collect)
				{
				case CollectType.AllValues:
					uid = collector.CollectFullKeyContents(path, view, true);
					break;
				case CollectType.AllNamed:
					uid = collector.CollectKeyValues(path, view);
					break;
				default:
					uid = collector.CollectKey(path, view, Collect, CollectPermissions);
					break;
				}
				if (uid != 0L)
				{
					Uids.Add(uid);
				}
			}
			foreach (ViewRegKey v in Views)
			{
				v.Source = new ObjectName(cmd);
				v.KeyPath = path;
				v.View = SystemView;
				v.Write(cmd.Db);
			}
		}
	}

	/// <summary>
	/// Scan-script command that stores single registry values. In XAML, child elements become the
	/// Values list.
	/// </summary>
	[ContentProperty("Values")]
	public class ScRegValues : Collector
	{
		public List<ScRegValue> Values { get; private set; }

		public override string ProgressOperation
		{
			get { return "ScRegValuesDescription_LT"; }
		}

		public ScRegValues()
		{
			Values = new List<ScRegValue>();
		}

		public override SdCmdTbl.Status Run()
		{
			SdCmdTbl.Status status = SdCmdTbl.Status.Success;
			RegistryCollector collector = new RegistryCollector(this);
			foreach (ScRegValue value in Values)
			{
				CheckForCancel();
				try
				{
					value.CollectInto(this, collector);
					status = value.Register(this, new ObjectName(this), status);
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception e)
				{
					Log(e, false, "ScRegValue " + value.Key + "\\" + value.Value);
					status = SdCmdTbl.Status.RanError;
				}
			}
			return status;
		}
	}

	/// <summary>
	/// One registry value to store; a row is written even when it is missing (with its error).
	/// </summary>
	public class ScRegValue : ScriptItem
	{
		/// <summary>A stored value row.</summary>
		public class StoredValue
		{
			public long uid;
		}

		public string Key { get; set; }
		/// <summary>The value name.</summary>
		public string Value { get; set; }
		public SystemView SystemView { get; set; }
		public ExpandBy ExpandBy { get; set; }
		public List<StoredValue> Uids { get; private set; }

		public ScRegValue()
		{
			Uids = new List<StoredValue>();
		}

		internal void CollectInto(ScriptCmd cmd, RegistryCollector collector)
		{
			string path = ScRegKey.Expand(cmd.Db, ExpandBy, Key);
			SystemView[] views = SystemView == SystemView.Both ? new[] { SystemView.CurrentView, SystemView.OppositeView } : new[] { SystemView };
			foreach (SystemView view in views)
			{
				Uids.Add(new StoredValue { uid = collector.CollectValue(path, Value ?? "", view) });
			}
		}
	}

	/// <summary>
	/// View of a collected registry key at a path of the report tree.
	/// </summary>
	public class ViewRegKey : SdvView
	{
		public string KeyPath { get; set; }
		public SystemView View { get; set; }

		public override string DisplayedBy { get { return "SdvData.Registry"; } }

		public override object XmlObject { get { return this; } }

		public override string XmlAssembly { get { return "Registry.dll"; } }

		public ViewRegKey()
		{
			Source = new ObjectName();
		}
	}
}
