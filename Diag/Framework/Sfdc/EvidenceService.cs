/*
 * Creates evidence records linked to a case and updates their url, sending a one-element JSON
 * array each time. Both methods deserialize the reply into Items, which is null after a failure.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class EvidenceService : WshService
    {
        private List<Evidence> _Items;
        public List<Evidence> Items => _Items;

        public EvidenceService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool Create(string description, string url, string caseId)
        {
            // The case id goes out under the key parentId.
            var args = new object[]{
                    new { description, url ,parentId =caseId},
                };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("create", jsonArgs, out _Items);
        }

        public bool ModifyRecords(string id, string url)
        {
            var args = new object[]
            {
                new {id, url}
            };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("modifyRecords", jsonArgs, out _Items);
        }
    }
}
