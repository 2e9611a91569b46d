/*
 * Defines the data shapes of a support case record and its comments, with property names that
 * match the record's field names. A case carries plain identifier strings and, in some places, the
 * related record nested as an object beside its id, for example CreatedById beside CreatedBy.
 * CaseComments wraps one result page: the records array plus the done flag and the totalSize
 * count. The done flag and totalSize are kept as strings, and date fields such as CreatedDate and
 * ClosedDate are strings too and are not parsed here.
 */
using System;

using Alvovio.Diag.Framework.Sfdc;
namespace Alvovio.Diag.Framework.Sfdc
   {
   public class CaseComments
      {
      public string done { get; set; }
      public CaseComment[] records { get; set; }
      public string totalSize { get; set; }
      }

   public class CaseComment
      {
      public string Id { get; set; }
      public string ParentId { get; set; }
      }

   public class Case
      {
      
      public string AccountId { get; set; }
      public string CaseNumber { get; set; }
      public string ContactId { get; set; }
      public string Description { get; set; }
      public string EntitlementId { get; set; }
      public string Id { get; set; }
      public string Status { get; set; }
      public string Subject { get; set; }
      public string Alternate_Phone_ESS__c { get; set; }
      public string Case_Age_In_Business_Hours__c { get; set; }
      /// <summary>
      /// Comments come as a nested page object rather than a bare array, so readers go through
      /// CaseComments.records and must handle either level being null.
      /// </summary>
      public CaseComments CaseComments { get; set; }
      public string ClosedDate { get; set; }
      public string Contact_Email__c { get; set; }
      /// <summary>
      /// The four Boolean fields (Courtesy_case__c, eHub__c, Override_Skill_Group__c,
      /// Restrict_Portal_Access__c) are value types and default to false when unset, unlike the
      /// string fields, which default to null.
      /// </summary>
      public Boolean Courtesy_case__c { get; set; }
      public User CreatedBy { get; set; }
      public string CreatedById { get; set; }
      public string CreatedDate { get; set; }
      public string Device_Serial_Number__c { get; set; }
      public string Due_Date__c { get; set; }
      public Boolean eHub__c { get; set; }
      public string Engineer_Level__c { get; set; }
      public string Hardware_Support_Provider__c { get; set; }
      public User LastModifiedBy { get; set; }
      public string LastModifiedById { get; set; }
      public string Model_Number__c { get; set; }
      public string Notify_Contact_for_Case_creation__c { get; set; }
      public string Origin { get; set; }
      public Boolean Override_Skill_Group__c { get; set; }
      public string OwnerId { get; set; }
      public string Platform__c { get; set; }
      public string Platform_Version__c { get; set; }
      public string Priority { get; set; }
      public string Product_Bundle__c { get; set; }
      public string Product_ESS__c { get; set; }
      /// <summary>
      /// Product_ESS__r and Product_Version_ESS__r pair with the id strings just before them and
      /// hold the related product and version records as objects.
      /// </summary>
      public Product Product_ESS__r { get; set; }
      public string Product_Version_ESS__c { get; set; }
      public ProductVersion Product_Version_ESS__r { get; set; }
      public string RecordTypeId { get; set; }
      public string Resolution_ESS__c { get; set; }
      public Boolean Restrict_Portal_Access__c { get; set; }
      public string Secondary_Status__c { get; set; }
      public string Send_to_Additional_Email__c { get; set; }
      public string Severity__c { get; set; }
      public string Type { get; set; }
      }
   }
