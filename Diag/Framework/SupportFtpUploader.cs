/*
 * Uploads one file to the support server and records the outcome, and separately lists the case
 * folders on the MFT server. UploadFileToSupport clears the previous result, reads Server once,
 * builds Location, then hands off to UploadFtp or UploadSftp by protocol; both read Location, so
 * it must be set first. Either one fills Message and the MD5/SHA-256 hashes. Upload errors become
 * FailedUpload, and IsLoginFailed marks a refused account. After each attempt, a PingFtpUpload is
 * built and subscribers are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Renci.SshNet;
using Renci.SshNet.Common;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.SaaUpload;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Uploads a file to the support upload server of the current UrlEndpoint, over FTP or SFTP
    /// as the server's address says, and sends a PingFtpUpload for every attempt.
    /// </summary>
    public class SupportFtpUploader
    {
        public enum UploadProtocol
        {
            Ftp,
            Sftp
        }

        /// <summary>
        /// An upload server: its address (ftp:// or sftp://, with an optional folder) and the
        /// account it is used with.
        /// </summary>
        public class UploadServer
        {
            public UploadServer(string url, string user, string password)
            {
                Url = url.TrimEnd('/');
                Credential = new NetworkCredential(user, password);
            }

            public string Url { get; private set; }
            public NetworkCredential Credential { get; private set; }
            public UploadProtocol Protocol { get { return Url.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase) ? UploadProtocol.Sftp : UploadProtocol.Ftp; } }
            public string DomainName { get { return new Uri(Url).Host; } }
        }

        private readonly BackgroundWorker _Worker;

        public SupportFtpUploader(BackgroundWorker bw)
        {
            _Worker = bw;
        }

        public bool IsEvidenceUpload { get; set; }
        public bool UploadForConsumer { get; set; }
        public bool IsMftUpload { get; set; }
        public string MftUsername { get; set; }
        public SdSecureString MftPassword { get; set; }
        public string MftCaseNumber { get; set; }

        /// <summary>
        /// Set when the server refused the account; the caller then asks the user for one.
        /// </summary>
        public bool IsLoginFailed { get; private set; }
        /// <summary>
        /// The address of the uploaded file; set when the upload starts.
        /// </summary>
        public string Location { get; private set; }
        /// <summary>
        /// Null after a successful upload, otherwise what went wrong.
        /// </summary>
        public string Message { get; private set; }
        public byte[] HashMD5 { get; private set; }
        public byte[] HashSHA256 { get; private set; }

        public UploadProtocol Protocol { get { return Server.Protocol; } }
        public string ServerDomainName { get { return Server.DomainName; } }

        /// <summary>
        /// Every read rebuilds the server from the current endpoint, so UploadFileToSupport reads
        /// it once into a local and uses that one server for the whole upload.
        /// </summary>
        private UploadServer Server
        {
            get
            {
                var endpoint = UrlEndpoint.SetUrlEndpoint(null);
                if (IsMftUpload)
                    return new UploadServer(endpoint.MFTUploadServer, MftUsername, MftPassword == null ? null : MftPassword.GetStringInsecure());
                // Evidence uploads and non-consumer uploads go to the evidence server. If the
                // chosen server is null, the other one is used; for example, a consumer upload
                // with no pickup server goes to the evidence server.
                var server = IsEvidenceUpload || !UploadForConsumer ? endpoint.EvidenceUploadServer : endpoint.AgentPickupUploadServer;
                return server ?? endpoint.EvidenceUploadServer ?? endpoint.AgentPickupUploadServer;
            }
        }

        /// <summary>
        /// Uploads file with credential (the server's own account when null). A case number goes
        /// in front of the file name, or names the folder for an MFT upload.
        /// </summary>
        public UploadStatus UploadFileToSupport(string file, NetworkCredential credential, string caseNumber, bool consumer)
        {
            // This only ever sets the flag, so it stays true for later calls on the same instance.
            if (consumer)
                UploadForConsumer = true;
            // Clearing these stops the results of a previous call on this instance from showing
            // through.
            IsLoginFailed = false;
            Message = null;
            HashMD5 = HashSHA256 = null;

            var server = Server;
            string name = System.IO.Path.GetFileName(file);
            // An MFT upload puts the file in the MftCaseNumber folder and ignores caseNumber.
            // Otherwise, with case "123", "log.zip" becomes "123_log.zip", while "123_log.zip" is
            // left as it is.
            if (IsMftUpload)
                Location = server.Url + "/" + MftCaseNumber + "/" + name;
            else
                Location = server.Url + "/" + (string.IsNullOrEmpty(caseNumber) || name.StartsWith(caseNumber) ? name : caseNumber + "_" + name);

            UploadStatus status;
            // The size is read outside the try, so a missing file throws to the caller before any
            // ping or event.
            long size = new FileInfo(file).Length;
            try
            {
                status = server.Protocol == UploadProtocol.Sftp
                    ? UploadSftp(file, credential ?? server.Credential)
                    : UploadFtp(file, credential ?? server.Credential);
            }
            catch (WebException e)
            {
                var response = e.Response as FtpWebResponse;
                // Only an FTP NotLoggedIn reply counts as a refused login; any other WebException
                // just fails.
                IsLoginFailed = response != null && response.StatusCode == FtpStatusCode.NotLoggedIn;
                Message = e.Message;
                status = UploadStatus.FailedUpload;
            }
            catch (SshAuthenticationException e)
            {
                IsLoginFailed = true;
                Message = e.Message;
                status = UploadStatus.FailedUpload;
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                // The filter lets OperationCanceledException escape, so a canceled call produces
                // neither the ping nor the event.
                Message = e.Message;
                status = UploadStatus.FailedUpload;
            }

            new PingFtpUpload(status, size, Message);
            // Subscribers get the local path, not Location.
            SupportFtpUploadEventPublisher.SendEvent(this, new SupportFtpUploadEventArgs(status, file));
            return status;
        }

        private UploadStatus UploadFtp(string file, NetworkCredential credential)
        {
            var ftp = new Ftp { Uri = Location, Credential = credential, Worker = _Worker };
            var status = ftp.Upload(file);
            Message = ftp.Message;
            HashMD5 = ftp.HashMD5;
            HashSHA256 = ftp.HashSHA256;
            return status;
        }

        private UploadStatus UploadSftp(string file, NetworkCredential credential)
        {
            var uri = new Uri(Location);
            // The streams are chained so that each read of hashed pulls through md5s from the
            // file. One pass over the data feeds both hashes while the upload sends it.
            using (var md5 = MD5.Create())
            using (var sha256 = SHA256.Create())
            using (var client = new SftpClient(uri.Host, uri.Port > 0 ? uri.Port : 22, credential.UserName, credential.Password))
            {
                client.Connect();
                using (var ins = File.OpenRead(file))
                using (var md5s = new CryptoStream(ins, md5, CryptoStreamMode.Read))
                using (var hashed = new CryptoStream(md5s, sha256, CryptoStreamMode.Read))
                {
                    long length = ins.Length;
                    bool canceled = false;
                    // AbsolutePath is percent-encoded, so a file named "my file.zip" would
                    // otherwise be written as "my%20file.zip".
                    client.UploadFile(hashed, Uri.UnescapeDataString(uri.AbsolutePath), sent =>
                    {
                        // Disconnecting inside the callback ends the transfer. The canceled flag
                        // then makes the method return UserCanceledUpload, leaving the hashes
                        // null.
                        if (_Worker != null && _Worker.CancellationPending)
                        {
                            canceled = true;
                            client.Disconnect();
                            return;
                        }
                        // Sending 512 of 2048 bytes gives 0.25 and a reported 25. An empty file
                        // counts as complete, which avoids dividing by zero.
                        var progress = length == 0 ? 1.0 : ((double)sent) / length;
                        if (_Worker != null) _Worker.ReportProgress((int)(100 * progress + 0.49), progress);
                    });
                    if (canceled)
                    {
                        Message = "User canceled";
                        return UploadStatus.UserCanceledUpload;
                    }
                }
                // The hashes are read only after the stream chain has been read to its end and
                // closed, when both are final.
                HashMD5 = md5.Hash;
                HashSHA256 = sha256.Hash;
                client.Disconnect();
            }
            return UploadStatus.Success;
        }

        /// <summary>
        /// Signs in to the MFT server and lists the cases that have a folder there; null when the
        /// sign-in fails.
        /// </summary>
        public List<CaseNumberInfo> GetMftCaseNumbers(string username, SdSecureString password)
        {
            // This builds its own server from the given account and does not use the Mft
            // properties or IsMftUpload.
            var server = new UploadServer(UrlEndpoint.SetUrlEndpoint(null).MFTUploadServer, username, password == null ? null : password.GetStringInsecure());
            var result = new List<CaseNumberInfo>();
            try
            {
                if (server.Protocol == UploadProtocol.Sftp)
                {
                    var uri = new Uri(server.Url);
                    using (var client = new SftpClient(uri.Host, uri.Port > 0 ? uri.Port : 22, username, server.Credential.Password))
                    {
                        client.Connect();
                        // Only subfolders become cases; files and the "." and ".." entries are
                        // skipped.
                        foreach (var entry in client.ListDirectory(uri.AbsolutePath))
                            if (entry.IsDirectory && entry.Name != "." && entry.Name != "..")
                                result.Add(new CaseNumberInfo { CaseNumber = entry.Name });
                    }
                }
                else
                {
                    // The slash trimmed by UploadServer is added back so the listing is of the
                    // folder; the reply gives one name per line.
                    var request = (FtpWebRequest)WebRequest.Create(server.Url + "/");
                    request.Method = WebRequestMethods.Ftp.ListDirectory;
                    request.Credentials = server.Credential;
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                            if (line.Length > 0)
                                result.Add(new CaseNumberInfo { CaseNumber = line });
                    }
                }
            }
            catch (SshAuthenticationException)
            {
                // Null means the sign-in failed, and an empty list means there are no folders.
                // Errors other than a refused login go to the caller.
                return null;
            }
            catch (WebException e) when ((e.Response as FtpWebResponse)?.StatusCode == FtpStatusCode.NotLoggedIn)
            {
                return null;
            }
            return result;
        }
    }
}
