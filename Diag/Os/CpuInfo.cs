using System;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The instruction set features of the processor, stored in the user database as the DbVar
    /// "CpuInfo.Features".
    /// </summary>
    public static class CpuInfo
    {
        [Flags]
        public enum CpuFeatures : long
        {
            None = 0,
            HasMMX = 0x1,
            HasIntelSSE = 0x2,
            HasIntelSSE2 = 0x4,
            HasIntelSSE3 = 0x8,
            HasNX = 0x10,
        }

        const string FeaturesVar = "CpuInfo.Features";

        // Processor feature numbers of IsProcessorFeaturePresent.
        const uint PF_MMX_INSTRUCTIONS_AVAILABLE = 3;
        const uint PF_XMMI_INSTRUCTIONS_AVAILABLE = 6;
        const uint PF_XMMI64_INSTRUCTIONS_AVAILABLE = 10;
        const uint PF_NX_ENABLED = 12;
        const uint PF_SSE3_INSTRUCTIONS_AVAILABLE = 13;

        [DllImport("kernel32.dll")]
        static extern bool IsProcessorFeaturePresent(uint processorFeature);

        /// <summary>
        /// Stores the features in the user database. Without the Windows API (on another system)
        /// nothing is stored.
        /// </summary>
        public static void Collect()
        {
            CpuFeatures features;
            try
            {
                features = GetFeatures();
            }
            catch (DllNotFoundException) { return; }
            catch (EntryPointNotFoundException) { return; }

            using (Db db = App.Current.Sdb.OpenDb())
            {
                DbVar.Set(db, FeaturesVar, (long)features, new ObjectName(FeaturesVar));
            }
        }

        static CpuFeatures GetFeatures()
        {
            CpuFeatures features = CpuFeatures.None;
            if (IsProcessorFeaturePresent(PF_MMX_INSTRUCTIONS_AVAILABLE)) features |= CpuFeatures.HasMMX;
            if (IsProcessorFeaturePresent(PF_XMMI_INSTRUCTIONS_AVAILABLE)) features |= CpuFeatures.HasIntelSSE;
            if (IsProcessorFeaturePresent(PF_XMMI64_INSTRUCTIONS_AVAILABLE)) features |= CpuFeatures.HasIntelSSE2;
            if (IsProcessorFeaturePresent(PF_SSE3_INSTRUCTIONS_AVAILABLE)) features |= CpuFeatures.HasIntelSSE3;
            if (IsProcessorFeaturePresent(PF_NX_ENABLED)) features |= CpuFeatures.HasNX;
            return features;
        }

        /// <summary>
        /// The stored features; throws FieldNotFound when Collect stored none.
        /// </summary>
        public static CpuFeatures LookupFeatures(Db db)
        {
            return (CpuFeatures)DbVar.Get<long>(db, FeaturesVar);
        }
    }
}
