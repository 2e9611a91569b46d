/*
 * Product version record deserialized from ProductVersionService replies, whether it comes alone
 * or in a list.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class ProductVersion
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Product__c { get; set; }
        public string EOPS__c { get; set; }
    }
}
