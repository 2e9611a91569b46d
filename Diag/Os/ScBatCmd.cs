using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Diag.Framework.WinApi;
using System.Windows.Markup;
using Path = System.IO.Path;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// ScBatCmd extracts a command file embedded as a resource in an assembly of the execution directory,
	/// runs it as an external command and deletes the extracted file afterwards.
	/// </summary>
	public class ScBatCmd : ScExternalCmd
	{
		public string ResourceDll { get; set; }
		public string ResourceName { get; set; }

		protected override void Collect()
		{
			// If extraction fails nothing is run and no cleanup is needed.
			if(!ExtractResource())
				return;

			base.Collect();

			// The extracted file is removed after the command runs; a delete failure is ignored.
			DeleteFile();
		}

		private bool ExtractResource()
		{
			try
			{
				// The resource assembly is loaded from the execution directory, not from a path in
				// the script.
				using(Stream stream = SdResource.GetStream(VerifiedAssembly.LoadFrom(Path.Combine(SymHelpProperties.Current.ExecutionDir, ResourceDll)), ResourceName))
				{

					try
					{
						using(MemoryStream memoryStream = new MemoryStream())
						{
							ShStream.CopyTo(stream, memoryStream);
							// The resource is written under the executable's name so the base
							// collector runs it as the command.
							File.WriteAllBytes(GetExeFile(), memoryStream.ToArray());
						}
						return true;
					}
					catch (Exception exc)
					{
						exc.ReportTo(ReportException.To.ReportAndForget);
					}
				}
			}
			catch (Exception exc)
			{
				exc.ReportTo(ReportException.To.ReportAndForget);
			}
			return false;
		}

		private string GetExeFile()
		{
			return Path.Combine(ExePath, ExeName);
		}

		private void DeleteFile()
		{
			try
			{
				File.Delete(GetExeFile());
			}
			catch (Exception)
			{
			}
		}
	}
}
