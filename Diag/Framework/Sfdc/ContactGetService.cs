/*
 * Looks up contacts by id, by the value GetContactBySymAccountUid sends, or by email, each sent as
 * a one-field JSON object. All lookups overwrite one list, so Items holds only the latest reply
 * and is null after a failure.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class ContactGetService : WshService, IWshGetByIdService<Contact>
    {
        private List<Contact> _Contacts;

        public List<Contact> Items => _Contacts;

        public ContactGetService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            return TryRequest("getContactById", JsonConvert.SerializeObject(new { id }), out _Contacts);
        }

        public bool GetContactBySymAccountUid(string id)
        {
            return TryRequest("getContactBySymAccountUID", JsonConvert.SerializeObject(new { id }), out _Contacts);
        }

        public bool GetContactByEmailAddress(string email)
        {
            return TryRequest("getContactByEmailAddress", JsonConvert.SerializeObject(new { email }), out _Contacts);
        }
    }
}
