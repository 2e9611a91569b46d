/*
 * Entitlement shapes for JSON replies. There is the plain record, a variant carrying status and
 * product details that can drop repeated products, and a combined result of products, entitlements
 * and contact.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class Entitlement
    {
        public string BusinessHoursId { get; set; }
        public string Name { get; set; }
        public DateTime EndDate { get; set; }
        public string AccountId { get; set; }
        public string EntitlementDescription { get; set; }
        public DateTime StartDate { get; set; }
        public string InstalledAtAddress { get; set; }
        public string Type { get; set; }
        public string AccountName { get; set; }
        public string Id { get; set; }
        public string ProductSKU { get; set; }
    }

    public class EntitlementWithProducts : Entitlement
    {
        public string Status { get; set; }
        public List<Product> ProductDetails { get; set; }

        /// <summary>
        /// Rebuilds ProductDetails keeping the first product for each Id in original order and
        /// discarding null entries; e.g. Ids A, a null item, B, A become A, B. Does nothing when
        /// ProductDetails is null.
        /// </summary>
        public void RemoveDuplicateProducts()
        {
            if (ProductDetails != null)
            {
                var skunumbers = new List<Product>();
                var seen = new HashSet<string>();

                foreach (var item in ProductDetails)
                {
                    if (item != null)
                    {
                        // A HashSet accepts one null key, so only the first product with a null Id
                        // survives.
                        if (seen.Contains(item.Id)) continue;
                        skunumbers.Add(item);
                        seen.Add(item.Id);
                    }
                }
                ProductDetails = skunumbers;
            }
        }
    }


    public class EntitlementEx
    {
        public List<Product> products { get; set; }
        public List<Entitlement> entitlement { get; set; }
        public Contact contact { get; set; }
    }
}
