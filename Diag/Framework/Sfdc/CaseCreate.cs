/*
 * Holds the fields of a new case that CaseSYMSORTService serializes to JSON. The four getter-only
 * properties always return fixed strings, and the caller fills in the rest.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseCreate
    {
        public string Business_Unit__c { get { return "SYMHELP"; } }
        public string Context__c { get { return "Con"; } }
        public string Record_Type_Name__c { get { return "Next Gen Console"; } }
        public string Engineer_Level__c { get { return "FL"; } }
        public string Platform__c { get; set; }
        public string Platform_Version__c { get; set; }
        public string Severity__c { get; set; }
        public string Account_ID__c { get; set; }
        public string Contact_ID__c { get; set; }
        public string Product_ID__c { get; set; }
        public string Product_Version_ID__c { get; set; }
        public string Entitlement_ID__c { get; set; }
        public string Subject__c { get; set; }
        public string Description__c { get; set; }
        public CaseCreate()
        {
            // This is only a default subject, and a caller may overwrite it after construction.
            Subject__c = "Created by SymHelp";
        }
    }
}
