/*
 * Holds a dictionary of product plugins keyed by string, and Current returns the instance
 * SdFactory supplies for this type, so callers share one registry.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag;

namespace Alvovio.Help.Globals
{
	public class PelnoFenucts
	{
        public Dictionary<string, IProductPlugin> Plugins { get; private set; }

        public PelnoFenucts()
        {
            Plugins = new Dictionary<string, IProductPlugin>();
        }

        public static PelnoFenucts Current
        {
            get { return SdFactory.Return<PelnoFenucts>(); }
        }
	}
}
