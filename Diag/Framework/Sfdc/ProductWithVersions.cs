/*
 * One product with its versions, built by ProductService from a name-and-version lookup.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class ProductWithVersions
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<Version> Versions { get; set; }
    }
}
