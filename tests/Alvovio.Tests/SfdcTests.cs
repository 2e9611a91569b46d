/*
 * Tests sign-in, entitlements, cases, notes and evidence uploads through the runners of a shared
 * SfdcStandIns fixture. xUnit makes one fixture for the whole class, so the seeded data, the cases
 * and notes created, and the single session of Runner carry over from test to test. That is why
 * the tests check with Contains, First and Last rather than exact lists, and why each test that
 * needs a session signs in first. Upload tests create their report file and delete it at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Alvovio.Diag.Framework;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Sign-in, entitlements, cases, notes and evidence upload through SfdcSession and
    /// SupportFtpUploader against the stand-ins of SfdcStandIns.
    /// </summary>
    public class SfdcTests : IClassFixture<SfdcStandIns>
    {
        readonly SfdcStandIns _StandIns;

        public SfdcTests(SfdcStandIns s)
        {
            _StandIns = s;
        }

        [Fact]
        public void SignIn_WithUserAndPassword_GetsToken()
        {
            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignIn("alice@example.com", "right-pw"));
            Assert.True(_StandIns.Runner.IsAuthenticated);
            // A sign-in must leave at least one token in the case service's state.
            Assert.NotEmpty(JObject.Parse(_StandIns.State())["tokens"]);
        }

        [Fact]
        public void SignIn_WrongPasswordOrNoPortalUser_IsRefused()
        {
            Assert.Equal(SfdcSession.AuthError.BadCredentials, _StandIns.Runner.SignIn("alice@example.com", "wrong-pw"));
            Assert.False(_StandIns.Runner.IsAuthenticated);
            Assert.Equal(SfdcSession.AuthError.NotAPortalUser, _StandIns.Runner.SignIn("carol@example.com", "carol-pw"));
            // An empty password is refused the same way as a wrong one.
            Assert.Equal(SfdcSession.AuthError.BadCredentials, _StandIns.Runner.SignIn("alice@example.com", ""));
        }

        [Fact]
        public void SignIn_Sso_UsesTheJwtFromTheSignInPage()
        {
            // Gets the uid, email and JWT from the case service's sign-in page response, the way
            // the product's sign-in page gives them.
            var page = JObject.Parse(_StandIns.Post("/AuthenticationServices/sso", "{\"username\":\"alice@example.com\",\"password\":\"right-pw\"}"));
            string uid = (string)page["authenticatedUser"]["uid"], email = (string)page["authenticatedUser"]["email"], jwt = (string)page["jwtresponse"];

            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignInSso(uid, email, "no-saml", jwt));
            Assert.True(_StandIns.Runner.IsAuthenticated);
            // The SSO session reaches the same account data: the seeded open case appears.
            Assert.Contains("00000042", _StandIns.Runner.Cases());

            // A JWT that the server did not sign is refused by the token server.
            var forged = jwt.Substring(0, jwt.LastIndexOf('.') + 1) + "AAAA";
            Assert.NotEqual(SfdcSession.AuthError.Success, _StandIns.Runner.SignInSso(uid, email, "no-saml", forged));
            // A null JWT gives Failed rather than BadCredentials.
            Assert.Equal(SfdcSession.AuthError.Failed, _StandIns.Runner.SignInSso(uid, email, "no-saml", null));
        }

        [Fact]
        public void Entitlements_ListProductsOnceAndCurrentVersions()
        {
            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignIn("alice@example.com", "right-pw"));

            // The seed lists the Endpoint product twice in the entitlement, but it must appear
            // once.
            Assert.Equal(new[] { "Support Essential: Endpoint Protection, Data Loss Prevention" }, _StandIns.Runner.Entitlements());
            // 12.1's end of support has passed; 14.2 has no date and is kept.
            Assert.Equal(new[] { "14.3", "14.2" }, _StandIns.Runner.Versions("Endpoint Protection"));
            // An unknown product gives an empty array, not null.
            Assert.Empty(_StandIns.Runner.Versions("No Such Product"));
        }

        [Fact]
        public void Entitlements_AccountWithoutEntitlement_GetsNone()
        {
            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignIn("bob@example.com", "bob-pw"));
            // An account with no entitlement gets an empty array.
            Assert.Empty(_StandIns.Runner.Entitlements());
        }

        [Fact]
        public void Cases_CreateListGetAndAddNote()
        {
            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignIn("alice@example.com", "right-pw"));

            // Result order is number, Id, account, product and version name; Skip(2) compares the
            // last three.
            var created = _StandIns.Runner.CreateCase("ACC-A", "PRD-EP", "VER-1", "ENT-A", "Scan fails");
            Assert.NotNull(created);
            string number = created[0], id = created[1];
            Assert.Equal(new[] { "Acme", "Endpoint Protection", "14.3" }, created.Skip(2));

            var cases = _StandIns.Runner.Cases();
            Assert.Contains(number, cases);
            Assert.Contains("00000042", cases);
            // The seeded closed case is left out of the case list.
            Assert.DoesNotContain("00000043", cases);
            Assert.Contains(number, _StandIns.Runner.OpenCases());

            // The case number is found from its digits alone.
            var kase = _StandIns.Runner.GetCase("Case #" + int.Parse(number));
            // Expected values are the subject, the note count "0" and the Id returned by
            // CreateCase.
            Assert.Equal(new[] { "Scan fails", "0", id }, kase);
            Assert.Null(_StandIns.Runner.GetCase("no digits"));
            // A number that no case has gives null.
            Assert.Null(_StandIns.Runner.GetCase("99999999"));

            Assert.True(_StandIns.Runner.AddNote(id, "First line\nsecond <line>"));
            // The note count goes from "0" to "1" after one note.
            Assert.Equal("1", _StandIns.Runner.GetCase(number)[1]);
            var note = JObject.Parse(_StandIns.State())["notes"].First(n => (string)n["ParentId"] == id);
            // The newline is stored as "<p>&nbsp;</p>" and the angle brackets are escaped.
            Assert.Equal("First line<p>&nbsp;</p>second &lt;line&gt;", (string)note["Body"]);

            // A case Id that does not exist makes AddNote return false.
            Assert.False(_StandIns.Runner.AddNote("CASE-NONE", "lost"));
        }

        static string Hex(HashAlgorithm h, byte[] data)
        {
            // Uppercase hex with the dashes removed, the same format as UploadResult's hashes.
            return BitConverter.ToString(h.ComputeHash(data)).Replace("-", "");
        }

        static string SavedReport(out byte[] data)
        {
            // 300000 bytes from a fixed seed; the size is the FileSize the server-down test
            // expects in the ping.
            data = new byte[300000];
            new Random(5).NextBytes(data);
            // A file name in the shape the uploader sends, with eight hex characters of a GUID so
            // runs do not collide.
            var path = Path.Combine(Path.GetTempPath(), "SymDiag_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".sdbz");
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void Upload_ThenAddEvidenceWithHashes()
        {
            Assert.Equal(SfdcSession.AuthError.Success, _StandIns.Runner.SignIn("alice@example.com", "right-pw"));
            var created = _StandIns.Runner.CreateCase("ACC-A", "PRD-EP", "VER-1", "ENT-A", "Evidence case");
            string number = created[0], id = created[1];

            var report = SavedReport(out var data);
            // No user or password, so the runner passes a null credential to the uploader.
            var result = _StandIns.Runner.Upload(report, number, null, null);

            Assert.Equal("Success", result.Status);
            Assert.Null(result.Message);
            // The server stores the file as the case number, an underscore and the file name.
            var name = number + "_" + Path.GetFileName(report);
            Assert.Equal("ftp://127.0.0.1:" + _StandIns.FtpPort + "/" + name, result.Location);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(_StandIns.FtpRoot, name)));
            using (var md5 = MD5.Create()) Assert.Equal(Hex(md5, data), result.Md5);
            using (var sha = SHA256.Create()) Assert.Equal(Hex(sha, data), result.Sha256);

            Assert.True(_StandIns.Runner.AddEvidence(id, result.Location, result.Md5, result.Sha256));
            // Last picks the evidence note, the newest note on this case.
            var note = (string)JObject.Parse(_StandIns.State())["notes"].Last(n => (string)n["ParentId"] == id)["Body"];
            // The file name appears in the note inside escaped quotes.
            Assert.Contains("&quot;" + name + "&quot;", note);
            Assert.Contains("MD5: " + result.Md5, note);
            Assert.Contains("SHA256: " + result.Sha256, note);
            File.Delete(report);
        }

        [Fact]
        public void Upload_WrongAccount_AsksForLoginAgain()
        {
            var report = SavedReport(out _);
            // The upload account with a wrong password and no case number must set IsLoginFailed.
            var result = _StandIns.Runner.Upload(report, null, "UPLOAD_USER", "wrong");
            Assert.Equal("FailedUpload", result.Status);
            Assert.True(result.IsLoginFailed);
            File.Delete(report);
        }

        [Fact]
        public void Upload_ServerDown_ReportsFailureAndPings()
        {
            var report = SavedReport(out _);
            // DownRunner's upload servers point at DeadPort, where nothing listens.
            var result = _StandIns.DownRunner.Upload(report, "00000042", null, null);

            Assert.Equal("FailedUpload", result.Status);
            Assert.False(string.IsNullOrEmpty(result.Message));
            Assert.False(result.IsLoginFailed);
            // The failed upload must send a ping naming the module, the error and the file size.
            Assert.True(_StandIns.WaitForPing("module=ftpupload", "error=FailedUpload", "FileSize=300000"));
            File.Delete(report);
        }
    }
}
