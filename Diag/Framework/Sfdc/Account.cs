/*
 * Holds an account record as settable properties, mostly strings; the billing address is a
 * structured Address, while ShippingAddress is kept as a single string.
 */
using Alvovio.Diag.Framework.Sfdc;
namespace Alvovio.Diag.Framework.Sfdc
{
	public class Account
	{
		public string Name { get; set; }
		public string RecordTypeId { get; set; }
		public string Familiar_Account_Name__c { get; set; }
		public string ShippingAddress { get; set; }
		public string Division { get; set; }
		public string Region__c { get; set; }
		public string Id { get; set; }
		public string D_B_Account_Name__c { get; set; }
		public string GEO__c { get; set; }
		public Address BillingAddress { get; set; }
	}
}
