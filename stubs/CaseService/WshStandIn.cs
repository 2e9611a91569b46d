// Stand-in for the CRM case web service (WSH.Request(businessUnit, className, methodName, json)
// over SOAP) that the WshService subclasses call. Each class/method that they call is answered
// from the records in Store. Results go back the way the service sends them: the JSON text
// ("[ {...}, {...} ]" for lists, "{...}" for one record, "\"Success\"" for a write) as one JSON
// string; failures such as an unknown session, no cases for a user or no entitlement come back as SOAP
// faults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaseService
{
    public static class Store
    {
        public static readonly object Lock = new object();
        public static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        static readonly JObject Data = new JObject();
        static int _Next = 1000;

        public static JArray Table(string name)
        {
            if (Data[name] == null) Data[name] = new JArray();
            return (JArray)Data[name];
        }

        public static IEnumerable<JObject> Rows(string name)
        {
            return Table(name).Children<JObject>();
        }

        public static void Seed(JObject seed)
        {
            lock (Lock)
                foreach (var p in seed.Properties())
                    foreach (var row in (JArray)p.Value)
                        Table(p.Name).Add(row);
        }

        public static JObject State()
        {
            var state = (JObject)Data.DeepClone();
            state["tokens"] = new JArray(Tokens.Keys);
            return state;
        }

        public static int NextNumber()
        {
            return ++_Next;
        }

        public static JObject ById(string table, string id)
        {
            return Rows(table).FirstOrDefault(r => id != null && (string)r["Id"] == id);
        }
    }

    public static class WshStandIn
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string WshNs = "http://soap.sforce.com/schemas/class/WSH";

        class Fault : Exception
        {
            public Fault(string message) : base(message) { }
        }

        public static Program.Answer Soap(string body)
        {
            var doc = XDocument.Parse(body);
            Func<string, string> value = name => doc.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            string result;
            try
            {
                lock (Store.Lock)
                {
                    string session = value("sessionId");
                    if (session == null || !Store.Tokens.ContainsKey(session))
                        throw new Fault("INVALID_SESSION_ID: Session expired or invalid");
                    result = Request(Store.Tokens[session], value("className"), value("methodName"), value("arguments"));
                }
            }
            catch (Fault f)
            {
                var fault = new XDocument(new XElement(XName.Get("Envelope", SoapNs),
                    new XAttribute(XNamespace.Xmlns + "soapenv", SoapNs),
                    new XElement(XName.Get("Body", SoapNs),
                        new XElement(XName.Get("Fault", SoapNs),
                            new XElement("faultcode", "soapenv:Client"),
                            new XElement("faultstring", f.Message)))));
                return new Program.Answer { Status = 500, ContentType = "text/xml; charset=utf-8", Body = fault.Declaration + fault.ToString(SaveOptions.DisableFormatting) };
            }
            var answer = new XDocument(new XDeclaration("1.0", "UTF-8", null), new XElement(XName.Get("Envelope", SoapNs),
                new XAttribute(XNamespace.Xmlns + "soapenv", SoapNs),
                new XElement(XName.Get("Body", SoapNs),
                    new XElement(XName.Get("RequestResponse", WshNs),
                        new XElement(XName.Get("result", WshNs), JsonConvert.ToString(result))))));
            return new Program.Answer { ContentType = "text/xml; charset=utf-8", Body = answer.Declaration + answer.ToString(SaveOptions.DisableFormatting) };
        }

        static string List(IEnumerable<JToken> rows)
        {
            var items = rows.Select(r => r.ToString(Formatting.None)).ToList();
            return items.Count == 0 ? "[ ]" : "[ " + string.Join(", ", items) + " ]";
        }

        static string One(JToken row)
        {
            return row == null ? "[ ]" : row.ToString(Formatting.None);
        }

        const string Success = "\"Success\"";

        static bool Is(JToken field, string value)
        {
            return value != null && string.Equals((string)field, value, StringComparison.OrdinalIgnoreCase);
        }

        static IEnumerable<JObject> ContactsOfUid(string uid)
        {
            return Store.Rows("contacts").Where(c => Is(c["SymAccount_User_ID__c"], uid));
        }

        static bool StatusMatches(JObject kase, string status)
        {
            if (status == "open") return (string)kase["Status"] != "Closed";
            if (status == "closed") return (string)kase["Status"] == "Closed";
            return true;
        }

        /// <summary>
        /// A case as the service returns it: with its product, version and the notes posted to it.
        /// </summary>
        static JObject CaseView(JObject kase)
        {
            var view = (JObject)kase.DeepClone();
            view["Product_ESS__r"] = Store.ById("products", (string)kase["Product_ESS__c"]);
            view["Product_Version_ESS__r"] = Store.ById("versions", (string)kase["Product_Version_ESS__c"]);
            var notes = Store.Rows("notes").Where(n => (string)n["ParentId"] == (string)kase["Id"]).ToList();
            view["CaseComments"] = new JObject
            {
                ["done"] = "true",
                ["totalSize"] = notes.Count.ToString(),
                ["records"] = new JArray(notes.Select(n => new JObject { ["Id"] = n["Id"], ["ParentId"] = n["ParentId"] })),
            };
            return view;
        }

        static string Cases(IEnumerable<JObject> cases)
        {
            return List(cases.Select(CaseView));
        }

        static JObject FindCase(string idOrNumber)
        {
            return Store.Rows("cases").FirstOrDefault(c => (string)c["Id"] == idOrNumber || (string)c["CaseNumber"] == idOrNumber);
        }

        static JObject EntitlementView(JObject e)
        {
            var view = (JObject)e.DeepClone();
            view.Remove("ProductIds");
            view["ProductDetails"] = new JArray((e["ProductIds"] ?? new JArray()).Select(id => Store.ById("products", (string)id)).Where(p => p != null));
            view["AccountName"] = (string)Store.ById("accounts", (string)e["AccountId"])?["Name"];
            return view;
        }

        static IEnumerable<JObject> EntitlementsOfUid(string uid)
        {
            var accounts = ContactsOfUid(uid).Select(c => (string)c["AccountId"]).ToList();
            return Store.Rows("entitlements").Where(e => accounts.Contains((string)e["AccountId"]));
        }

        static JObject Note(string caseRef, string body, string subject)
        {
            var kase = FindCase(caseRef);
            if (kase == null)
                return null;
            var note = new JObject
            {
                ["Id"] = "NOTE" + Store.NextNumber(),
                ["ParentId"] = kase["Id"],
                ["Subject"] = subject,
                ["Body"] = body,
                ["CreatedDate"] = DateTime.UtcNow.ToString("s") + "Z",
            };
            Store.Table("notes").Add(note);
            return note;
        }

        static string Request(string uid, string className, string methodName, string arguments)
        {
            var args = JToken.Parse(string.IsNullOrEmpty(arguments) ? "{}" : arguments);
            var a = args as JObject ?? ((JArray)args).First as JObject;
            Func<string, string> arg = name => (string)a?[name];
            switch (className + "." + methodName)
            {
                case "AccountGetService.getAccountById":
                    return List(Store.Rows("accounts").Where(r => Is(r["Id"], arg("id"))));

                case "ContactGetService.getContactById":
                    return List(Store.Rows("contacts").Where(r => Is(r["Id"], arg("id"))));
                case "ContactGetService.getContactBySymAccountUID":
                    return List(ContactsOfUid(arg("id")));
                case "ContactGetService.getContactByEmailAddress":
                    return List(Store.Rows("contacts").Where(r => Is(r["Email"], arg("email"))));

                case "CaseGetService.getByCaseId":
                    return Cases(Store.Rows("cases").Where(r => Is(r["Id"], arg("id"))));
                case "CaseGetService.getByCaseNumber":
                    return Cases(Store.Rows("cases").Where(r => Is(r["CaseNumber"], arg("caseNumber"))));
                case "CaseGetService.getCaseByContactId":
                    return Cases(Store.Rows("cases").Where(r => Is(r["ContactId"], arg("id")) && StatusMatches(r, arg("caseStatus"))));
                case "CaseGetService.getCaseBySymAccountUID_OR_ContactEmail":
                {
                    var contacts = string.IsNullOrEmpty(arg("symAcctId"))
                        ? Store.Rows("contacts").Where(c => Is(c["Email"], arg("email")))
                        : ContactsOfUid(arg("symAcctId"));
                    var ids = contacts.Select(c => (string)c["Id"]).ToList();
                    string status = arg("caseStatus") ?? arg("mcaseStatus");
                    var found = Store.Rows("cases").Where(r => ids.Contains((string)r["ContactId"]) && StatusMatches(r, status)).ToList();
                    if (found.Count == 0)
                        throw new Fault("SOAPException: No cases found for this SymAccountUID.");
                    return Cases(found);
                }

                case "CaseSYMSORTService.create":
                {
                    var c = (JObject)((JArray)args)[0];
                    int n = Store.NextNumber();
                    var kase = new JObject
                    {
                        ["Id"] = "CASE" + n,
                        ["CaseNumber"] = n.ToString("D8"),
                        ["AccountId"] = c["Account_ID__c"],
                        ["ContactId"] = c["Contact_ID__c"],
                        ["EntitlementId"] = c["Entitlement_ID__c"],
                        ["Product_ESS__c"] = c["Product_ID__c"],
                        ["Product_Version_ESS__c"] = c["Product_Version_ID__c"],
                        ["Subject"] = c["Subject__c"],
                        ["Description"] = c["Description__c"],
                        ["Severity__c"] = c["Severity__c"],
                        ["Platform__c"] = c["Platform__c"],
                        ["Platform_Version__c"] = c["Platform_Version__c"],
                        ["Engineer_Level__c"] = c["Engineer_Level__c"],
                        ["Status"] = "Open",
                        ["Origin"] = c["Business_Unit__c"],
                        ["CreatedDate"] = DateTime.UtcNow.ToString("s") + "Z",
                    };
                    if (Store.ById("accounts", (string)kase["AccountId"]) == null || Store.ById("contacts", (string)kase["ContactId"]) == null)
                        return "Error: account or contact not found";
                    Store.Table("cases").Add(kase);
                    return List(new[] { CaseView(kase) });
                }

                case "CaseFeedService.create":
                    return Note(arg("caseNumber"), arg("note"), null) == null ? "Error: case not found" : Success;
                case "CaseNotesService.create":
                    return Note(arg("caseNumber"), arg("note"), arg("subject")) == null ? "Error: case not found" : Success;
                case "CaseCommentService.create":
                    return Note(arg("caseId"), arg("note"), null) == null ? "Error: case not found" : Success;

                case "EntitlementGetService.getEntitlementById":
                    return List(Store.Rows("entitlements").Where(r => Is(r["Id"], arg("id"))).Select(EntitlementView));
                case "EntitlementGetService.getEntitlementsBySymAccountUID":
                {
                    var list = EntitlementsOfUid(arg("id")).ToList();
                    if (list.Count == 0)
                        throw new Fault("No matching entitlement found for this SymaccountUID");
                    return List(list.Select(EntitlementView));
                }
                case "EntitlementGetService.getEntitlementsByAccountID":
                    return List(Store.Rows("entitlements").Where(r => Is(r["AccountId"], arg("id"))).Select(EntitlementView));
                case "EntitlementGetService.getEntitlementsByProductNameAndAccountID":
                    return List(Store.Rows("entitlements").Where(r => Is(r["AccountId"], arg("id"))).Select(EntitlementView)
                        .Where(e => e["ProductDetails"].Any(p => Is(p["Name"], arg("productName")))));
                case "EntitlementGetService.getEntitlementByProdNameAndSymAccountUID":
                {
                    var ents = EntitlementsOfUid(arg("symAccountId")).Select(EntitlementView)
                        .Where(e => e["ProductDetails"].Any(p => Is(p["Name"], arg("productName")))).ToList();
                    return new JObject
                    {
                        ["products"] = new JArray(ents.SelectMany(e => e["ProductDetails"]).Where(p => Is(p["Name"], arg("productName")))),
                        ["entitlement"] = new JArray(ents),
                        ["contact"] = ContactsOfUid(arg("symAccountId")).FirstOrDefault(),
                    }.ToString(Formatting.None);
                }

                case "ProductService.getSupportProductsById":
                    return List(Store.Rows("products").Where(r => Is(r["Id"], arg("id"))));
                case "ProductService.getSupportProductsByName":
                    return List(Store.Rows("products").Where(r => Is(r["Name"], arg("name"))));
                case "ProductService.getSupportProductByProdNameandVersion":
                {
                    var products = Store.Rows("products").Where(r => Is(r["Name"], arg("prodName"))).ToList();
                    var ids = products.Select(p => (string)p["Id"]).ToList();
                    var versions = Store.Rows("versions").Where(v => ids.Contains((string)v["Product__c"]) && (arg("prodVersion") == null || Is(v["Name"], arg("prodVersion"))));
                    return new JObject
                    {
                        ["products"] = new JArray(products),
                        ["versions"] = new JArray(versions.Select(v => new JObject { ["Id"] = v["Id"], ["Name"] = v["Name"] })),
                    }.ToString(Formatting.None);
                }

                case "ProductVersionService.getProductVersionById":
                    return One(Store.ById("versions", arg("id")));
                case "ProductVersionService.getProductVersionByName":
                    return List(Store.Rows("versions").Where(r => Is(r["Name"], arg("name"))));
                case "ProductVersionService.getProductVersionsByProductName":
                {
                    var ids = Store.Rows("products").Where(r => Is(r["Name"], arg("name"))).Select(p => (string)p["Id"]).ToList();
                    return List(Store.Rows("versions").Where(v => ids.Contains((string)v["Product__c"])));
                }

                case "EvidenceService.create":
                {
                    var rows = new List<JObject>();
                    foreach (JObject e in (JArray)args)
                    {
                        var row = new JObject
                        {
                            ["type"] = "Evidence__c",
                            ["recordid"] = "EVD" + Store.NextNumber(),
                            ["parentId"] = e["parentId"],
                            ["description"] = e["description"],
                            ["url"] = e["url"],
                        };
                        bool ok = FindCase((string)e["parentId"]) != null;
                        row["success"] = ok;
                        row["status"] = ok ? "Created" : "Failed";
                        row["error"] = ok ? null : "case not found";
                        if (ok) Store.Table("evidence").Add(row);
                        rows.Add(row);
                    }
                    return List(rows);
                }
                case "EvidenceService.modifyRecords":
                {
                    var rows = new List<JObject>();
                    foreach (JObject e in (JArray)args)
                    {
                        var row = Store.Rows("evidence").FirstOrDefault(r => (string)r["recordid"] == (string)e["id"]);
                        if (row != null) row["url"] = e["url"];
                        rows.Add(row ?? new JObject { ["recordid"] = e["id"], ["success"] = false, ["status"] = "Failed", ["error"] = "not found" });
                    }
                    return List(rows);
                }

                case "Logs.create":
                    foreach (JObject e in (JArray)args)
                        Store.Table("logs").Add(e);
                    return Success;
            }
            throw new Fault("No such method: " + className + "." + methodName);
        }
    }
}
