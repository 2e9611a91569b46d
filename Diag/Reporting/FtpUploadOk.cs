/*
 * Records a successful FTP upload: the products sent, its UploadStatus and the file size.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Reporting
{
    public class FtpUploadOk : IFtpUploadOk
    {
        public List<ProductShortName> Products { get; set; }
        public UploadStatus UploadStatus { get; set; }
        public long Filesize { get; set; }
    }
}
