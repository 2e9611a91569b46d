/*
 * Looks up accounts by id through the shared WshService request path and keeps the deserialized
 * list in Items, which is null when the request fails.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class AccountGetService : WshService, IWshGetByIdService<Account>
    {
        private List<Account> _Accounts;

        public List<Account> Items => _Accounts;

        public AccountGetService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool GetById(string id)
        {
            return TryRequest("getAccountById", JsonConvert.SerializeObject(new { id }), out _Accounts, false);
        }
    }
}
