/*
 * Looks up support products by id or name into Items, or by name and version into
 * ProductWithVersions. ProductWithVersions is set only when exactly one product matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class ProductService : WshService, IWshGetByIdService<Product>
    {
        private List<Product> _Items;

        public List<Product> Items => _Items;

        public ProductWithVersions ProductWithVersions { get; private set; }

        public ProductService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            return TryRequest("getSupportProductsById", JsonConvert.SerializeObject(new { id }), out _Items);
        }

        public bool GetSupportProductsByName(string name)
        {
            return TryRequest("getSupportProductsByName", JsonConvert.SerializeObject(new { name }), out _Items, false);
        }

        public bool GetSupportProductsByProdNameandVersion(string name, string version)
        {
            ProdNameandVersionList temp;
            string c = JsonConvert.SerializeObject(new { prodName = name, prodVersion = version });
            // Fails when the request fails or the reply holds anything other than one product;
            // e.g. two matches return false and leave ProductWithVersions as it was.
            if (!TryRequest("getSupportProductByProdNameandVersion", c, out temp) || temp.products.Count != 1) { return false; }
            this.ProductWithVersions = new ProductWithVersions { Name = temp.products[0].Name, Id = temp.products[0].Id, Versions = new List<Version>(temp.versions) };
            return true;
        }

        /// <summary>
        /// Private reply shape used only by the name-and-version lookup, pairing the product list
        /// with the version list.
        /// </summary>
        class ProdNameandVersionList
        {
            public List<Version> versions { get; set; }
            public List<Product> products { get; set; }
        }
    }

}
