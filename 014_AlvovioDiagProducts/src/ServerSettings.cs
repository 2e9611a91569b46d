using System;
using System.Configuration;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Server addresses the product plug-ins call; an appSettings key of the same name replaces the
    /// built-in address.
    /// </summary>
    internal static class ServerSettings
    {
        internal static string Get(string key, string builtIn)
        {
            try
            {
                string url = (string)new AppSettingsReader().GetValue(key, typeof(string));
                if (!string.IsNullOrEmpty(url)) return url;
            }
            catch (InvalidOperationException) { }
            return builtIn;
        }
    }
}
