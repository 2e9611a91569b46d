using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The page files that ScPageFile found, stored as one variable.
    /// </summary>
    [Serializable]
    public class PageFile : DbVarClass<PageFile>
    {
        protected override string Dll { get { return "Os.dll"; } }

        public List<PageFileProperties> PageFileList { get; set; }

        public PageFile()
        {
            PageFileList = new List<PageFileProperties>();
        }
    }

    /// <summary>
    /// One page file: its path and its initial, current and maximum sizes as display text.
    /// </summary>
    [Serializable]
    public class PageFileProperties
    {
        public string Path { get; set; }
        public string InitialSize { get; set; }
        public string CurrentSize { get; set; }
        public string MaximumSize { get; set; }

        public PageFileProperties() { }

        public PageFileProperties(string path, string initialSize, string currentSize, string maximumSize)
        {
            Path = path;
            InitialSize = initialSize;
            CurrentSize = currentSize;
            MaximumSize = maximumSize;
        }
    }
}
