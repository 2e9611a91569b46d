/*
 * Posts one note to a case as a one-element JSON array sent to the remote "create" method. The
 * constructor and Create are both marked obsolete in favour of CaseNotesService.
 */
using System;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseCommentService : WshService
    {
        [Obsolete("Use CaseNotesService")]

        public CaseCommentService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        [Obsolete("Use CaseNotesService.Create")]
        public bool Create(string note, string caseId)
        {
            var args = new[]{
                new {note,caseId},
            };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("create", jsonArgs);
        }
    }
}
