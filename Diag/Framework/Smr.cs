/*
 * Produces display text for program entries: a converted program type name, and a short name for a
 * file path or registry target.
 */
using System;
using Alvovio.Diag.Framework.Win.SMR;
using System.IO;

namespace Alvovio.Diag.Framework
{
    public class Smr
    {
     
        public static string Convert(ProgramType type)
        {
            return Language.AppendLT(type.ToString() );
        }

        public static string GetFilenameOrRegistryName(string target, ProgramType type)
        {
            if (type == ProgramType.SystemSettings)
            {
                if (target.StartsWith("hkey_", StringComparison.InvariantCultureIgnoreCase))
                {
                    // handle registry name
                    int index = target.IndexOf("\\\"");

                    // Registry targets are told apart by a backslash followed by a quote.
                    // "HKEY_X\Soft\Foo" gives "Registry key: Foo", while "...\Foo\"Bar"" gives
                    // "Registry value: "Bar"", keeping the quotes.
                    if( index < 0 )
                        return "Registry key: " + Path.GetFileName(target);
                    else
                        return "Registry value: " + target.Substring(index + 1);
                }
                else
                {
                    // this is for firewall stuff
                    return Path.GetFileName(target);
                }
            }
            else
            {
                return Path.GetFileName(target);
            }
        }
    }
}
