/*
 * Queries entitlements five ways and stores each reply in one of three fields by reply shape:
 * plain lists in Items, lists with products in ItemsWithProducts, and the combined EntitlementEx
 * in ItemEx. A call only resets its own field, so the others keep the results of earlier calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class EntitlementGetService : WshService, IWshGetByIdService<Entitlement>
    {
        private List<Entitlement> _Entitlements;
        private EntitlementEx _ItemEx;
        private List<EntitlementWithProducts> _ItemsWithProducts;

        public List<Entitlement> Items => _Entitlements;
        public EntitlementEx ItemEx => _ItemEx;
        public List<EntitlementWithProducts> ItemsWithProducts => _ItemsWithProducts;

        public EntitlementGetService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            return TryRequest("getEntitlementById", JsonConvert.SerializeObject(new { id }), out _Entitlements);
        }

        public bool GetEntitlementsBySymAccountUid(string id)
        {
            // Set before the request so that a later Ping with UseLogService tags its log entry
            // with this id. The setter keeps at most 100 characters.
            ReferenceId = id;
            return TryRequest("getEntitlementsBySymAccountUID", JsonConvert.SerializeObject(new { id }), out _ItemsWithProducts);
        }

        public bool GetEntitlementsByAccountId(string id)
        {
            return TryRequest("getEntitlementsByAccountID", JsonConvert.SerializeObject(new { id }), out _Entitlements);
        }

        public bool GetEntitlementsByProductNameAndAccountId(string productName, string id)
        {
            return TryRequest("getEntitlementsByProductNameAndAccountID", JsonConvert.SerializeObject(new { productName, id }), out _Entitlements);
        }

        public bool GetEntitlementByProdNameAndSymAccountUid(string productName, string symAccountId)
        {
            // The JSON keys here are productName and symAccountId, whereas the other lookups send
            // the identifier as id.
            return TryRequest("getEntitlementByProdNameAndSymAccountUID", JsonConvert.SerializeObject(new { productName, symAccountId }), out _ItemEx);
        }
    }
}
