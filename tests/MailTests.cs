using System.IO;
using System.Linq;
using jalteRex.Objects;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    [Collection("server")]
    public class MailTests
    {
        private readonly DocumentServer _server;

        public MailTests(DocumentServer server)
        {
            _server = server;
            _server.SignIn();
        }

        [Fact]
        public void AttachedFilesAreUploadedAndSentAsProtectedLinks()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Offer 42");
            var report = Files.Make("report.txt", "the report");
            var table = Files.Make("table.csv", "a;b");

            Assert.True(outlook.Attach(mail, report, table));
            outlook.WaitForUploads(mail);
            var folder = _server.Children(Config.Instance.AttachmentPath).Single(child => DocumentServer.Name(child).EndsWith("_notSent"));
            mail.Send();

            Assert.True(mail.Sent);
            var sent = File.ReadAllText(Directory.GetFiles(outlook.Application.OutboxFolder).Single());
            var renamed = DocumentServer.Name(_server.Children(Config.Instance.AttachmentPath).Single(child => (string)child["Id"] == (string)folder["Id"]));
            Assert.Matches(@"^\d{8}_\d{6}_Offer 42$", renamed);
            var documents = _server.Children(Config.Instance.AttachmentPath + "/" + renamed).ToList();
            Assert.Equal(2, documents.Count);
            foreach (var document in documents)
            {
                Assert.Contains(_server.Url + "rest/share/" + document["Id"], sent);
                Assert.Single(document["PolicyIds"]);
                Assert.NotNull(_server.Find("/policies/alice/" + document["Id"]));
            }
            Assert.Contains(DocumentServer.Name(documents[0]), sent);
        }
    }
}
