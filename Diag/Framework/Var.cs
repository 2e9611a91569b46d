using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// A list of named values (command line options, texts for var|varlist| tokens); the first
	/// value added under a name is kept.
	/// </summary>
	public class Var
	{
		readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

		public void Add(string name, object value)
		{
			if (!_Values.ContainsKey(name))
			{
				_Values.Add(name, value);
			}
		}

		public bool IsPresent(string name)
		{
			return Find(name, true) != null;
		}

		/// <summary>
		/// The value under name as T; defaultValue when the name is not present. With ignoreCase the
		/// name matches in any letter case.
		/// </summary>
		public T Get<T>(string name, T defaultValue, bool ignoreCase = false)
		{
			string key = Find(name, ignoreCase);
			if (key == null)
			{
				return defaultValue;
			}
			return SdConvert.ChangeType<T>(_Values[key], defaultValue);
		}

		string Find(string name, bool ignoreCase)
		{
			if (_Values.ContainsKey(name)) { return name; }
			if (!ignoreCase) { return null; }
			foreach (var key in _Values.Keys)
			{
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase)) { return key; }
			}
			return null;
		}
	}
}
