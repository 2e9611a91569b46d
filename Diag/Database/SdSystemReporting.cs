/*
 * Holds an operating-system description as plain settable properties. These can be filled by
 * copying every ISdSystem property from another instance, and ToString prints them.
 */
using System;
using System.Text;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Database
{
    public class SdSystemReporting : ISdSystem
    {
        public PlatformID Platform { get; set; }

        public string ServicePack { get; set; }
        public int ServicePackI { get; set; }

        public SdOs.OsPlatformType PlatformType { get; set; }

        public SdOs.OsType OsType { get; set; }

        public string Name { get; set; }

        public SdOs.OsArchitecture Architecture { get; set; }

        public SdSystemReporting()
        {
        }

        /// <summary>
        /// Copies the values once, so later changes to the source object do not show up here.
        /// </summary>
        public SdSystemReporting(ISdSystem iSdSystem)
        {
            Platform = iSdSystem.Platform;
            ServicePack = iSdSystem.ServicePack;
            ServicePackI = iSdSystem.ServicePackI;
            PlatformType = iSdSystem.PlatformType;
            OsType = iSdSystem.OsType;
            Name = iSdSystem.Name;
            Architecture = iSdSystem.Architecture;
        }

        /// <summary>
        /// Writes one "Label: value" line per property, with Architecture first. A null string such
        /// as Name prints as an empty value.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Architecture: " + Architecture);
            sb.AppendLine("Platform: " + Platform);
            sb.AppendLine("ServicePack: " + ServicePack);
            sb.AppendLine("ServicePackI: " + ServicePackI);
            sb.AppendLine("PlatformType: " + PlatformType);
            sb.AppendLine("OsType: " + OsType);
            sb.AppendLine("Name: " + Name);
            return sb.ToString();
        }
    }

   
}
