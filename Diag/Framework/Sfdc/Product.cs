/*
 * Product record deserialized from ProductService replies and listed in entitlement product
 * details.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class Product
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string RecordTypeId { get; set; }
        public bool InActive__c { get; set; }
        public string Product_Family__c { get; set; }
    }
}
