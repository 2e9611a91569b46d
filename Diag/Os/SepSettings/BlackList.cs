/*
 * Maps a settings path to the value names whose contents must not be stored. Lookups use the exact
 * path, compared case-sensitively.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Os.SepSettings {
internal class BlackList
{
    private static Dictionary<string, List<string>> _values = new Dictionary<string, List<string>>
    {
        {"SEP\\ATPInfo", new List<string>{ "PrivateKey" }},
        {"SEP\\Settings\\Client\\ENCRYPTION", new List<string>{"TwoFishClientKey"}},
        {"SCD\\NAKClient\\Management\\EPMPClient", new List<string>{"SSLAuthorityKeyId"}}
    };

    internal static List<string> GetValues(string path)
    {
        // An unknown path gets a fresh empty list, so callers can call Contains without a null
        // check.
        if(!_values.TryGetValue(path, out var blacklistValues)) { return new List<string>();}
        return blacklistValues;
    }
}
}
