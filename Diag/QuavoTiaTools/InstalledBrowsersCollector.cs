/*
 * Gathers the names of installed browsers once, in the constructor, and answers per-browser checks
 * from that list. Names come from the default value of each subkey under the StartMenuInternet
 * registry key. Edge is added when its app package key exists, and Opera is added when a
 * current-user Opera key exists and it is not already listed. Any exception stops the scan and is
 * logged, which can leave the list partial or empty. Each Is*Installed property then matches a
 * fixed name against the list, ignoring case.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Linq;

namespace Alvovio.Diag.QuavoTiaTools
{
	internal class InstalledBrowsersCollector
	{
		// Note this is inconsistent with the usage of "Opera" elsewhere in the code.
		private const string operaBrowserName = "opera stable";
		public List<string> BrowserList { get; private set; }

		public bool IsInternetExplorerInstalled => ContainsBrowser("internet explorer");

		public bool IsEdgeInstalled => ContainsBrowser("microsoft edge");

		public bool IsChromeInstalled => ContainsBrowser("google chrome");

		public bool IsFirefoxInstalled => ContainsBrowser("mozilla firefox");

		public bool IsOperaInstalled => ContainsBrowser(operaBrowserName);

		public bool IsSafariInstalled => ContainsBrowser("safari");

		public InstalledBrowsersCollector()
		{
			BrowserList = new List<string>();
			CollectData();
		}

		private bool ContainsBrowser(string name)
		{
			foreach (var browser in BrowserList)
			{
				// A whole-string comparison with ignoreCase true, so "Google Chrome" matches
				// "google chrome" but "Google Chrome Beta" does not.
				if (String.Compare(browser, name, true) == 0)
					return true;
			}

			return false;
		}

		private void CollectData()
		{
			try
			{
				// The 32-bit view under WOW6432Node is read first; when it is absent, the plain
				// key is tried instead.
				var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
				if (registryKey == null)
				{
					// Windows x86
					registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
				}
				if (registryKey == null)
					return;

				string[] subkeyNames = registryKey.GetSubKeyNames();
				foreach (var keyName in subkeyNames)
				{
					var subkey = registryKey.OpenSubKey(keyName);
					if (subkey == null)
						continue;
					// Passing null reads the key's default value, which is the browser's display
					// name; subkeys without one are skipped.
					var value = subkey.GetValue(null);
					if (value == null)
						continue;
					var browserName = value.ToString();
					// Add the browser name to our collection.
					BrowserList.Add(browserName);
				}

				if (IsEdgeBrowserPresent())
				{
					BrowserList.Add("Microsoft Edge");
				}

				if (IsOperaPresent())
				{
					BrowserList.Add(operaBrowserName);
				}
			}
			catch (Exception e)
			{
				LoggingHelper.LogCTUEntry(e.Message, Tables.SdCmdLogTbl.EntryType.Trace);
			}
		}

		private bool IsEdgeBrowserPresent()
		{
			// Returns false when the package repository key cannot be opened.
			var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\PackageRepository\Packages");
			if (registryKey == null)
				return false;

			return registryKey.GetSubKeyNames()
				.TrueForAny(key => key.StartsWith("Microsoft.MicrosoftEdge_"));
		}

		private bool IsOperaPresent()
		{
			// Returns false when the StartMenuInternet scan already listed Opera, so the name is
			// not added twice.
			if (BrowserList.Any(browser => browser.Equals(operaBrowserName, StringComparison.CurrentCultureIgnoreCase)))
				return false;
			return Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Opera Software") != null;
		}
	}
}
