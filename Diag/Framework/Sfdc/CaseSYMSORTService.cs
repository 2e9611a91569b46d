/*
 * Creates a case from a CaseCreate and keeps the returned cases in Items. It then writes a log
 * entry recording the outcome and the first case number.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseSYMSORTService : WshService
    {
        private List<Case> _Cases;
        public List<Case> Items => _Cases;

        public CaseSYMSORTService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool Create(CaseCreate caseCreate, string symAccountId)
        {
            var jsonArgs = JsonConvert.SerializeObject(new CaseCreate[] { caseCreate });
            var isOk = TryRequest("create", jsonArgs, out _Cases);
            var result = $"Result: {(isOk ? "Ok" : "Error")}, CaseNumber: {GetCaseNumber()}";
            // This runs on every call that returns, success or not, through a separate LogService,
            // so this instance's Status and Result stay those of the create request.
            new LogService(WshServiceRequest).Create("CreateCase", result, symAccountId, LogService.LogType.error);
            return isOk;
        }

        private string GetCaseNumber()
        {
            if (Items == null || Items.Count == 0) return string.Empty;
            return Items[0].CaseNumber;
        }

    }
}
