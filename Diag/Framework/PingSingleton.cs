/*
 * Holds one process-wide set of ping identity values: product, machine, version and a session id.
 * The static constructor creates the single instance that Current returns, and Init fills it in.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class PingSingleton
    {
        private static readonly PingSingleton _Instance;

        static PingSingleton()
        {
            _Instance = new PingSingleton();
        }

        public static PingSingleton Current
        {
            get { return _Instance; }
        }

        public void Init(string product_id, string machine_id)
        {
            Product = product_id;
            SessionId = SdGuid.Guid();
            MachineId = machine_id;
            // GetCallingAssembly gives the assembly whose code called Init, so Version is that
            // caller's assembly version, not this library's.
            Version = System.Reflection.Assembly.GetCallingAssembly().
                                GetName().Version.ToString();
        }

        public string MachineId { get; set; }
        public string Product { get; set; }
        public string Version { get; set; }
        public string SessionId { get; set; }
    }
}
