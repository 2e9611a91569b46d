using System;
using System.Configuration;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Host name (host[:port]) of the reputation service that the scan engine queries: the
    /// appSettings key ReputationServer when given, else the built-in host.
    /// </summary>
    internal static class RepServerSetting
    {
        internal static string Host(string builtIn)
        {
            try
            {
                string host = (string)new AppSettingsReader().GetValue("ReputationServer", typeof(string));
                if (!string.IsNullOrEmpty(host))
                    return host;
            }
            catch (InvalidOperationException) { }
            return builtIn;
        }
    }
}
