using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace Alvovio.Help
{
	/// <summary>
	/// How far a download has come, in percent of the announced length.
	/// </summary>
	public class WebDownloadProgress : EventArgs
	{
		public int Percent { get; set; }
	}

	/// <summary>
	/// Downloads one URL into a file, reporting progress; the BackgroundWorker's cancellation
	/// stops it. An expected content type or MD5, when given, must match.
	/// </summary>
	public class WebDownload
	{
		public enum Status
		{
			Success,
			Failed,
			Cancelled,

			// Other names callers use.
			Completed = Success,
			DownloadSuccess = Success,
			Error = Failed,
		}

		readonly string _Url;
		readonly string _DestFile;
		readonly string _Md5;

		public WebDownload(string url, string destFile, string md5 = null)
		{
			_Url = url;
			_DestFile = destFile;
			_Md5 = md5;
		}

		/// <summary>
		/// Start of the content type the server must send (e.g. "Application"); null accepts any.
		/// </summary>
		public string ContentType { get; set; }
		public BackgroundWorker BackgroundWorker { get; set; }
		public Exception Exception { get; private set; }
		public event EventHandler<WebDownloadProgress> Progress;

		public Status DownLoad()
		{
			try
			{
				var request = WebRequest.Create(_Url);
				using (var response = request.GetResponse())
				{
					if (ContentType != null && (response.ContentType == null || !response.ContentType.StartsWith(ContentType, StringComparison.OrdinalIgnoreCase)))
						throw new NotSupportedException("Unexpected content type: " + response.ContentType);

					long length = response.ContentLength;
					long done = 0;
					var buffer = new byte[81920];
					using (var source = response.GetResponseStream())
					using (var dest = File.Create(_DestFile))
					{
						int read;
						while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
						{
							if (BackgroundWorker != null && BackgroundWorker.CancellationPending)
								return Status.Cancelled;
							dest.Write(buffer, 0, read);
							done += read;
							if (Progress != null && length > 0)
								Progress(this, new WebDownloadProgress { Percent = (int)(100 * done / length) });
						}
					}
				}
				if (_Md5 != null && !string.Equals(FileMd5(_DestFile), _Md5, StringComparison.OrdinalIgnoreCase))
					throw new InvalidDataException("MD5 of the downloaded file does not match");
				return Status.Success;
			}
			catch (Exception ex)
			{
				Exception = ex;
				return Status.Failed;
			}
		}

		static string FileMd5(string file)
		{
			using (var md5 = MD5.Create())
			using (var stream = File.OpenRead(file))
			{
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
			}
		}
	}
}
