/*
 * Collects binary files whose paths contain a placeholder that is replaced by a directory read
 * from a single configuration file. The directory is parsed once, on the first ExpandPath call,
 * cached in the fields below, and reused for every later item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
	public class ScBinaryFilesByConfig : ScBinaryFiles
	{
		private bool _HasPathBeenExpanded = false;
		private bool _IsExpandedPathValid = false;
		private string _ExpandedPath = null;

		public string Deliminator { get; set; }
		public List<ScFileFromConfigFileItem> ConfigFiles { get; set; }

		public ScBinaryFilesByConfig ()
		{
			ConfigFiles = new List<ScFileFromConfigFileItem>();
		}

		/// <summary>
		/// If the config file was missing, items keep their placeholder unchanged; if it exists but
		/// no line matches, the placeholder is replaced with an empty string.
		/// </summary>
		protected override void ExpandPath(ScBinaryFile item)
		{
			if (false == _HasPathBeenExpanded)
			{
				this.SetExpandedPath();
			}
			if (false == _IsExpandedPathValid)
			{
				return;
			}
			item.Path = item.Path.Replace(Deliminator, _ExpandedPath);
		}

		private void SetExpandedPath()
		{
			// Exactly one config item is accepted; with zero or several this throws on every
			// ExpandPath call, since the expanded flag is never set.
			if (this.ConfigFiles.Count != 1)
			{
				throw new ArgumentOutOfRangeException(string.Format("ScBinaryFilesByConfig.ConfigFiles requires 1 config file, but there are {0} config files", this.ConfigFiles.Count));
			}
			ScFileFromConfigFile scbinary = new ScFileFromConfigFile();
			try
			{
				scbinary.SetDirectCmd(new ObjectName(), this);
				_HasPathBeenExpanded = true;
				_IsExpandedPathValid = scbinary.ParseLogPath(this.ConfigFiles[0], out _ExpandedPath);
			}
			finally
			{
				// The direct command link is cleared even when parsing throws.
				scbinary.ClearDirectCmd();
			}
		}
	}
}
