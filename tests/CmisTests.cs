/*
 * Exercises the session, folder, upload, policy and watch helpers against the shared document
 * server, then checks the server's own `index.json` and content files rather than trusting the
 * helpers' return values. xUnit builds a new instance for each test. The constructor signs in and
 * opens a fresh session, so every test starts from the valid account with no recorded messages.
 * Each instance also gets its own base path, so folders made by one test never appear in another's
 * `Children` listing. All tests share the one server process of the "server" collection and run
 * one after another.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DotCMIS.Client;
using DotCMIS.Enums;
using jalteRex.DotCMIS;
using jalteRex.Exceptions;
using jalteRex.Exceptions.Constants;
using jalteRex.Objects;
using jalteRex.Resources;
using jalteRex.RestInterface;
using jalteRex.Utils.UI;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class CmisTests
    {
        private readonly DocumentServer _server;
        private readonly ISession _session;
        /// <summary>
        /// `ToString("N")` gives 32 hex digits without hyphens, so the whole base is a single new
        /// segment under the user's home; nothing makes it here, the first `GetFolder` call in a
        /// test does.
        /// </summary>
        private readonly string _base = "/home/alice/cmis" + Guid.NewGuid().ToString("N");

        public CmisTests(DocumentServer server)
        {
            _server = server;
            // Resets every setting to the valid account and clears `_server.Messages.Shown`, so
            // the message assertions below see only what this test caused.
            _server.SignIn();
            _session = SessionUtils.CreateSession(Config.Instance.DortaRexUploadUri, DocumentServer.User, DocumentServer.Password, "default");
        }

        [Fact]
        public void FailedSignInsAreSortedByCause()
        {
            Assert.Throws<DortaRexCredentialsException>(() => SessionUtils.CreateSession(Config.Instance.DortaRexUploadUri, DocumentServer.User, "wrong", "default"));
            // Exactly one message is expected: a wrong password must not also produce a connection
            // or general error.
            Assert.Equal(new[] { Messages.ErrorCredentials }, _server.Messages.Shown);

            // Binding to port 0 makes the OS pick a free port; stopping the listener at once
            // leaves nothing listening there, so the connection is refused and must be sorted as
            // `DortaRexError.Connection`.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var unusedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var down = Assert.Throws<DortaRexGeneralException>(() =>
                SessionUtils.CreateSession(new Uri($"http://127.0.0.1:{unusedPort}/cmis/atom11/"), DocumentServer.User, DocumentServer.Password, "default"));
            Assert.Equal(DortaRexError.Connection, down.ErrorType);
            // `Last()` is used because the credentials message from the first half is still in the
            // list.
            Assert.Equal(Messages.ErrorConnection, _server.Messages.Shown.Last());
        }

        [Fact]
        public void FoldersAreCreatedWithTheirParentsAndAFreeName()
        {
            // Neither `a` nor `b` exists yet; the helper is expected to create both levels and
            // return the folder the server stores at that path.
            var folder = FolderUtils.GetFolder(_session, _base + "/a/b");

            Assert.Equal((string)_server.Find(_base + "/a/b")["Id"], folder.Id);
            FolderUtils.CreateFolder(_session, _base, "docs");
            // The second create with a taken name does not fail but gets a "(1)" suffix.
            var second = FolderUtils.CreateFolder(_session, _base, "docs");
            Assert.Equal("docs(1)", second.Name);
            // The listing includes `a` from the first `GetFolder`; sorting makes the check
            // independent of the order objects are stored in the index.
            Assert.Equal(new[] { "a", "docs", "docs(1)" }, _server.Children(_base).Select(DocumentServer.Name).OrderBy(name => name));
        }

        [Fact]
        public void UploadedFileGetsItsPolicyAndWatch()
        {
            var folder = FolderUtils.GetFolder(_session, _base);
            // Byte i is (i * 7) % 256, e.g. i = 37 gives 259 % 256 = 3; since 7 is odd every value
            // occurs in each 256-byte run, so a truncated or shifted upload would not compare
            // equal.
            var bytes = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7 % 256)).ToArray();
            // `Files.Make` only writes text, so the file is made empty and then overwritten with
            // the bytes.
            var path = Files.Make("data.bin", "");
            File.WriteAllBytes(path, bytes);
            var document = DocumentUtils.UploadFile(_session, folder, path);
            // A second document without a policy is the negative case for `PolicyExists`.
            var other = DocumentUtils.UploadFile(_session, folder, Files.Make("other.txt", "x"));

            Assert.Equal(bytes, _server.Content(document.Id));
            Assert.Equal(document.Id, (string)_server.Find(_base + "/data.bin")["Id"]);
            var settings = new FileProtectionSettings { UsePassword = true, Password = "pw", ValidUntilDays = 3 };
            DocumentUtils.CreatePolicy(_session, DocumentServer.User, document, settings.GetPropertiesForPolicy());
            Assert.True(DocumentUtils.PolicyExists(_session, DocumentServer.User, document));
            Assert.False(DocumentUtils.PolicyExists(_session, DocumentServer.User, other));
            var policy = _server.Find("/policies/alice/" + document.Id);
            Assert.Equal("pw", (string)policy["Properties"]["ds:password"][0]);
            // Only the date parts are compared, so a different time of day in the stored value
            // does not matter.
            Assert.Equal(settings.ValidUntilDate.Date, ((DateTime)policy["Properties"]["ds:validUntil"][0]).Date);
            // The document must reference exactly this one policy.
            Assert.Equal(new[] { (string)policy["Id"] }, _server.Find(_base + "/data.bin")["PolicyIds"].Select(id => (string)id));

            var userId = RestInterfaceUtils.GetCurrentUserId(Config.Instance.Server, DocumentServer.User, DocumentServer.Password);
            WatchUtils.ApplyWatch(document, path, userId);
            var watched = _server.Find(_base + "/data.bin")["Properties"];
            Assert.Contains("dssec:watched", watched["cmis:secondaryObjectTypeIds"].Select(type => (string)type));
            Assert.Equal((string)_server.Index["UserIds"]["alice"] + ":" + document.Id, (string)watched["ds:watchers"].Single());
        }

        [Fact]
        public void RenameDeleteAndDeleteTreeChangeTheServersData()
        {
            var folder = FolderUtils.GetFolder(_session, _base + "/upload");
            var kept = DocumentUtils.UploadFile(_session, folder, Files.Make("kept.txt", "k"));
            // `gone.txt` is deleted before the rename, so only `kept.txt` should remain in the
            // renamed folder.
            DocumentUtils.UploadFile(_session, folder, Files.Make("gone.txt", "g")).Delete(true);

            // The subject "Offer: 7" is expected to become an 8-digit and a 6-digit prefix plus
            // "Offer 7", with the colon removed.
            UploadUtils.RenameFolderUsingSubject(folder, "Offer: 7");
            // `Single()` holds because `upload` is the only child of this test's base folder.
            var renamed = DocumentServer.Name(_server.Children(_base).Single());
            Assert.Matches(@"^\d{8}_\d{6}_Offer 7$", renamed);
            Assert.Equal(new[] { "kept.txt" }, _server.Children(_base + "/" + renamed).Select(DocumentServer.Name));

            folder.DeleteTree(true, UnfileObject.Delete, true);
            Assert.Empty(_server.Children(_base));
            Assert.False(((Newtonsoft.Json.Linq.JObject)_server.Index["Objects"]).ContainsKey(kept.Id));
        }
    }
}
