using System;
using System.Collections.Generic;

using Alvovio.Help;
using Alvovio.Help.Globals;
using System.Collections;


namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Value class used to hold products to be specifically included or excluded by SymDiag's
    /// command line arguments
    /// </summary>
    public class CmdLineProducts : IEnumerable<string>
    {
        Set<string> products = new Set<string>();

        /// <summary>
        /// Constructor parses command line and stores a set of shortnames.
        /// </summary>
        public CmdLineProducts()
        {
            // Product names are trimmed and lowercased, and empty entries are skipped: "Abc, ,def"
            // gives {"abc","def"}.
            if (SymHelpProperties.Current != null && SymHelpProperties.Current.CmdLine != null &&
                SymHelpProperties.Current.CmdLine.IsCmdLineOption(CmdLineOption.prod))
            {
                string prod_list = SymHelpProperties.Current.CmdLine.GetCmdOption<string>(CmdLineOption.prod);

                if ( ! string.IsNullOrEmpty(prod_list))
                {
                    foreach (string s in prod_list.Split(','))
                    {
                        string p = s.Trim();
                        if (p != "") { products.Add(p.ToLowerInvariant()); }
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the set contains a given shortname.
        /// </summary>
        /// <param name="shortname"></param>
        /// <returns></returns>
        public bool Contains(string shortname)
        {
            // The lookup lowercases as well, so matches ignore case; a null shortname throws.
            return products.Contains(shortname.ToLowerInvariant());
        }

        /// <summary>
        /// Get the count of products in the set
        /// </summary>
        public int Count { get { return products.Count; } }

        public System.Collections.Generic.IEnumerator<string> GetEnumerator()
        {
            return products.GetEnumerator();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return products.GetEnumerator();
        }

        #endregion
    }
}
