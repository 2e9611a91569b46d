/*
 * Reports the current operating system platform from Environment.OSVersion through IOsPlatform.
 */
using System;

namespace Alvovio.Help.Startup
{
    public class OsPlatform :IOsPlatform
    {
        public PlatformID PlatformID { get { return  Environment.OSVersion.Platform; } }
    }
}
