/*
 * Holds the options for a scan: four on/off choices, each paired with a flag for whether it has
 * run, plus a list of extra files or directories to scan. A new settings object selects only
 * ScanLP.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Pairs a choice to scan with a record of whether that scan has run; both flags start false,
    /// and the one-argument constructor sets only the choice.
    /// </summary>
    public class LpScanBool
    {
        public bool IsSelected { get; set; }
        public bool HasRun { get; set; }

        public LpScanBool()
        {
            IsSelected = false;
            HasRun = false;
        }

        public LpScanBool(bool isSelected) : this()
        {
            IsSelected = isSelected;
        }
    }

    public class ScanMore
    {
        public enum ScanMoreType { File, Directory, DirWithSubs }
        public ScanMoreType Type { get; set; }
        /// <summary>
        /// Display text for Type: DirWithSubs reads "Directory with Subs"; File and Directory fall
        /// through to their enum names.
        /// </summary>
        public string TypeStr 
        { 
            get 
            {
                switch (Type)
                {
                    case ScanMoreType.DirWithSubs:
                        return "Directory with Subs";
                    default:
                        return Type.ToString();
                }
            } 
        }
        public string Path { get; set; }
        public ScanMore(ScanMoreType type, string path)
        {
            Type = type;
            Path = path;
        }
    }

    public class LpSettings
    {
        public LpScanBool ScanLP { get; set; }
        public LpScanBool ScanProgramFiles { get; set; }
        public LpScanBool ScanAdditional { get; set; }
        public LpScanBool ScanProduct { get; set; }
        public List<ScanMore> ScanMoreList { get; set; }

        public LpSettings()
        {
            ScanMoreList = new List<ScanMore>();

            ScanLP = new LpScanBool(true);
            ScanProgramFiles = new LpScanBool();
            ScanAdditional = new LpScanBool();
            ScanProduct = new LpScanBool();
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same LpScanBool objects
        /// and the same ScanMoreList as the original; a flag or list change made through one shows
        /// through the other.
        /// </summary>
        public LpSettings Clone()
        {
            return this.MemberwiseClone() as LpSettings;
        }
    }
}
