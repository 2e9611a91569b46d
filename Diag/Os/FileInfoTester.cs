using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// A file described by values (path, hashes, signature, version) instead of a collected row,
    /// read through IFileInfo like a collected one.
    /// </summary>
    public class FileInfoTester : FileInfo
    {
        string _NativePath;

        public FileInfoTester()
        {
            Exists = true;
        }

        public override string NativePath
        {
            get { return _NativePath; }
        }

        public string NativePathSet
        {
            set
            {
                _NativePath = value;
                Name = string.IsNullOrEmpty(value) ? value : System.IO.Path.GetFileName(value);
            }
        }

        public string SHA256Set { set { SHA256 = value; } }
        public string MD5Set { set { MD5 = value; } }
        public SigStatusType SigStatusSet { set { SigStatus = value; } }

        public void VersionSet(string companyName, string productName, string version)
        {
            Version = new FileVersion(companyName, productName, version);
        }
    }
}
