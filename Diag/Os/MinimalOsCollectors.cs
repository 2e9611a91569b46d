/*
 * Supplies the minimal OS collectors. The property returns six new collector instances on every
 * get, so each caller gets its own objects. RunCollectors runs CPU info collection and the .NET
 * and page file collectors directly, all under one fresh ObjectName.
 */
using Alvovio.Help.DC;
using Alvovio.Diag.Framework;
using System.Collections.Generic;

namespace Alvovio.Diag.Os
{
    public class MinimalOsCollectors : IMinimalOsCollectors
    {
        public List<MultiThreadCollector> MultiThreadCollectors
        {
            get
            {                
                return new List<MultiThreadCollector>
                {
                    {new ScMemory()},
                    {new ScSystemInformation(false)},
                    {new OsDosEnvironment()},
                    {new WinFolders()},
                    {new ScCurrentCulture()},
                    {new ScSdSystem()}
                };
            }
        }

        public void RunCollectors()
        {
            ObjectName objectName = new ObjectName();

            Alvovio.Diag.Os.CpuInfo.Collect();
            new ScDotNet().DirectCmd(objectName, null);
            new ScPageFile().DirectCmd(objectName, null);
        }
    }
}
