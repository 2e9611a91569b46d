using System;
using System.Net;
using Alvovio.Diag.QuavoTiaTools;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The agent tools' session check (SFDC.AuthenticateSession) against the case-service stand-in, which knows
    /// the case each remote-support session was opened for. The address is the shipped SessionValidationUrl,
    /// moved to the stand-in's port in an app domain of its own.
    /// </summary>
    public class SessionValidationTests
    {
        static void Authenticate()
        {
            var sfdc = new SFDC();
            AppDomain.CurrentDomain.SetData("unknown", sfdc.AuthenticateSession("LMI-2", "T-9"));
            AppDomain.CurrentDomain.SetData("known", sfdc.AuthenticateSession("LMI-1", "T-9"));
            AppDomain.CurrentDomain.SetData("case", SFDC.getCaseNumber());
        }

        [Fact]
        public void SessionIsLinkedToTheCaseItWasOpenedFor()
        {
            using (var server = new StubProcess("CaseService"))
            using (var domain = new SettingsDomain("Part012", SettingsDomain.PingsTo(SettingsDomain.ClosedPort,
                "SessionValidationUrl", SettingsDomain.Shipped("SessionValidationUrl", 18702, new Uri(server.Url).Port))))
            {
                using (var client = new WebClient())
                    client.UploadString(server.Url + "/admin/seed", "{ 'cases': [ { 'Id': 'CASE-7', 'CaseNumber': '00000007' } ]," +
                        " 'sessions': [ { 'SessionId': 'LMI-1', 'TechnicianId': 'T-9', 'CaseId': 'CASE-7' } ] }");
                domain.Run(Authenticate);

                Assert.False((bool)domain["unknown"]);
                Assert.True((bool)domain["known"]);
                Assert.Equal("00000007", (string)domain["case"]);
            }
        }
    }
}
