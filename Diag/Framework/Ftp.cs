/*
 * Uploads one local file to an FTP server in binary, passive mode. It streams the file in
 * 4096-byte chunks, feeding each chunk to MD5 and SHA-256 hashers and reporting percent progress
 * to an optional BackgroundWorker. Upload returns a status and sets Message on failure or
 * cancellation. The hashes are stored only when the server answers with a closing status. A
 * keep-alive failure is retried; other web errors propagate to the caller.
 */
using System;

using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;

using Alvovio.Diag.Framework.HTTP;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	public class Ftp
	{
		const int RETRY_LIMIT = 3;
		const int BUFFSIZE = 4096;
		public string Uri { get; set; }
		public NetworkCredential Credential { get; set; }
		public BackgroundWorker Worker { get; set; }
		public string Message { get; private set; }
		public bool DisableProxy { get; set; }
		public byte[] HashMD5 { get; private set; }
		public byte[] HashSHA256 { get; private set; }

		public UploadStatus Upload(string file)
		{
			if (Uri == null) throw new InvalidOperationException("Uri called with no upload server");
			for (int retry = 0; retry < 3; ++retry)
			{
				try
				{
					using (SdWebRequest request = Alvovio.Help.SdWebRequest.Create(Uri))
					{
						FtpWebRequest ftpRequest = request == null ? null : request.GetFtpWebRequest();
						if (ftpRequest != null)
						{
							if (DisableProxy) ftpRequest.Proxy = new WebProxy();
							ftpRequest.UseBinary = true;
							ftpRequest.UsePassive = true;
							ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
							// Without a Credential an empty NetworkCredential is sent.
							ftpRequest.Credentials = Credential ?? new NetworkCredential();
							HashAlgorithm md5 = null;
							HashAlgorithm sha256 = null;
							// In the .NET 4 Client Profile, this initialization will fail when FIPS is enabled.
							try { md5 = new MD5CryptoServiceProvider(); }
							catch { }
							using (md5)
							{
								try { sha256 = new SHA256Managed(); }
								catch { }
								using (sha256)
								{
									using (var ins = File.OpenRead(file))
									{
										using (System.IO.Stream outs = ftpRequest.GetRequestStream())
										{
											long length = ins.Length;
											long sent = 0;
											byte[] buff = new byte[BUFFSIZE];
											int chunk;
											while ((chunk = ins.Read(buff, 0, buff.Length)) > 0)
											{
												// Cancellation is checked before each chunk.
												// Returning here closes both streams without reading
												// a server response and leaves the hash properties
												// unchanged.
												if (Worker != null && Worker.CancellationPending)
												{
													Message = "User canceled";
													return UploadStatus.UserCanceledUpload;
												}
												// A hasher that could not be created is null here,
												// so this call throws and the empty catch lets the
												// upload go on without that hash.
												try
												{
													md5.TransformBlock(buff, 0, chunk, null, 0);
												}
												catch
												{
												}
												try
												{
													sha256.TransformBlock(buff, 0, chunk, null, 0);
												}
												catch
												{
												}
												outs.Write(buff, 0, chunk);
												sent += chunk;
												// For example, a 10000-byte file gives 4096/10000 =
												// 0.4096 after the first chunk, which reports
												// (int)(40.96 + 0.49) = 41 percent. An empty file
												// never enters the loop, so nothing is divided by
												// zero.
												var progress = ((double)sent) / length;
												if (Worker != null) Worker.ReportProgress((int)(100 * progress + 0.49), progress);
											}
											// Finishing with zero bytes finalizes the digest, so
											// that Hash can be read later.
											try
											{
												md5.TransformFinalBlock(buff, 0, 0);
											}
											catch
											{
											}
											try
											{
												sha256.TransformFinalBlock(buff, 0, 0);
											}
											catch
											{
											}
										}
									}
									using (var response = ftpRequest.GetResponse() as FtpWebResponse)
									{
										if (response != null)
										{
											// FTP 226 (closing data) or 221 (closing control)
											// counts as success.
											if (response.StatusCode == FtpStatusCode.ClosingData || response.StatusCode == FtpStatusCode.ClosingControl)
											{
												Message = null;
												try
												{
													HashMD5 = md5.Hash;
												}
												catch
												{
												}
												try
												{
													HashSHA256 = sha256.Hash;
												}
												catch
												{
												}
												return UploadStatus.Success;
											}
											Message = "Error uploading the data file.  The server returned the following status:\n\n" +
												(int)response.StatusCode + " " + response.StatusDescription;
											return UploadStatus.FailedUpload;
										}
										Message = "Error uploading the data file.  There was no response.";
										return UploadStatus.FailedUpload;
									}
								}
							}
						}
					}
				}
				catch (WebException e)
				{
					// Attempts 0 and 1 retry on a keep-alive failure; the last attempt rethrows.
					if (retry < RETRY_LIMIT-1 && e.Status == WebExceptionStatus.KeepAliveFailure)
					{
						continue;
					}
					throw;
				}
			}
			// This is reached when Create or GetFtpWebRequest yields null on all three attempts,
			// because that path neither returns nor throws inside the loop.
			throw new InvalidOperationException("UploadFtp fell through without returning or throwing exception");
		}
	}
}
