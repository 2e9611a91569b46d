/*
 * Declares the contract for running collectors and exposing multi-thread collectors.
 */
using System.Collections.Generic;

namespace Alvovio.Help.DC
{
    public interface IMinimalOsCollectors
    {
        void RunCollectors();
        List<MultiThreadCollector> MultiThreadCollectors { get; }
    }
}
