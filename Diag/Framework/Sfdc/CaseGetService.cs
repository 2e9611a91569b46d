/*
 * Fetches cases by id, contact id, account id or email, or case number. Every lookup stores the
 * deserialized reply in the same _Cases list, so Items always reflects the most recent call and is
 * null after a failed one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseGetService : WshService, IWshGetByIdService<Case>
    {
        private List<Case> _Cases;

        public List<Case> Items => _Cases;

        [Flags]
        public enum CaseStatus
        {
            Closed = 1,
            Open = 2
        }

        public CaseGetService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            return TryRequest("getByCaseId", JsonConvert.SerializeObject(new { id }), out _Cases);
        }

        public bool GetCaseByContactId(string id, CaseStatus caseStatus)
        {
            return TryRequest("getCaseByContactId", JsonConvert.SerializeObject(new { id, caseStatus = ToStatus(caseStatus) }), out _Cases);
        }

        public bool GetCaseBySymAccountUid_OR_ContactEmail(string symAcctId, string email, CaseStatus caseStatus)
        {
            // A null or empty symAcctId switches to an email lookup with an empty id. Otherwise
            // only symAcctId and the status are sent, and email is ignored.
            string args = string.IsNullOrEmpty(symAcctId) //send email if symAcctId is empty
                    ? JsonConvert.SerializeObject(new { id = "", email, caseStatus = ToStatus(caseStatus) })
                    : JsonConvert.SerializeObject(new { symAcctId, caseStatus = ToStatus(caseStatus) });

            return TryRequest("getCaseBySymAccountUID_OR_ContactEmail", args, out _Cases);
        }

        public bool GetByCaseNumber(string caseNumber)
        {
            return TryRequest("getByCaseNumber", JsonConvert.SerializeObject(new { caseNumber }), out _Cases);
        }

        /// <summary>
        /// Maps the enum to its wire string. Only the exact single values match, so the combined
        /// flags Closed | Open (3), or 0, produce an empty string.
        /// </summary>
        private string ToStatus(CaseStatus caseStatus)
        {
            if (caseStatus == CaseStatus.Closed) return "closed";
            if (caseStatus == CaseStatus.Open) return "open";
            return string.Empty;
        }
    }
}
