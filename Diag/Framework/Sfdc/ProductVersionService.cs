/*
 * Looks up product versions by id, by name or by product name, keeping the results in Items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class ProductVersionService : WshService, IWshGetByIdService<ProductVersion>
    {
        private List<ProductVersion> _Items;

        public List<ProductVersion> Items => _Items;

        public ProductVersionService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            ProductVersion item;
            // This reply is a single object, not a list, so it is wrapped. _Items is replaced by a
            // fresh list on every call that returns, so after a failure it is empty rather than
            // null as in the other lookups.
            var result = TryRequest("getProductVersionById", JsonConvert.SerializeObject(new { id }), out item);
            _Items = new List<ProductVersion>();
            if (result) _Items.Add(item);
            return result;
        }

        public bool GetProductVersionByName(string name)
        {
            return TryRequest("getProductVersionByName", JsonConvert.SerializeObject(new { name }), out _Items);
        }

        public bool GetProductVersionsByProductName(string name)
        {
            return TryRequest("getProductVersionsByProductName", JsonConvert.SerializeObject(new { name }), out _Items);
        }
    }
}
