using System;
using System.Linq;
using jalteRex.Objects;
using jalteRex.Resources;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so tests sharing this
    /// DocumentServer never upload at the same time.
    /// </summary>
    [Collection("server")]
    public class AppointmentTests
    {
        private readonly DocumentServer _server;

        public AppointmentTests(DocumentServer server)
        {
            _server = server;
            _server.SignIn();
            // xUnit builds a new instance for each test, so each test gets a fresh attachments
            // folder name, and the Single() and Count() checks below see only that test's folders.
            Config.Instance.SetFolderNameOfAttachments("appointment" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void AppointmentGetsTheLinksAfterItsTextAndAnUnsentOneLosesItsFolder()
        {
            var outlook = new OutlookWithAddIn();
            var meeting = outlook.Open<Outlook.AppointmentItem>(Outlook.OlItemType.olAppointmentItem, "Review");
            meeting.ShownBody = "<p>Agenda</p>";

            Assert.True(outlook.Attach(meeting, Files.Make("slides.txt", "s"), Files.Make("notes.txt", "n")));
            outlook.WaitForUploads(meeting);
            meeting.Send();

            Assert.True(meeting.Sent);
            var folder = DocumentServer.Name(_server.Children(Config.Instance.AttachmentPath).Single());
            Assert.Matches(@"^\d{8}_\d{6}_Review$", folder);
            var documents = _server.Children(Config.Instance.AttachmentPath + "/" + folder).ToList();
            Assert.Equal(new[] { "notes.txt", "slides.txt" }, documents.Select(DocumentServer.Name).OrderBy(name => name));
            Assert.StartsWith("<p>Agenda</p>", meeting.ShownBody);
            // The date seven days ahead marks the footer. If that date were missing, IndexOf would
            // give -1 and InRange would fail, because the upper bound would be below the lower
            // one.
            var footer = meeting.ShownBody.IndexOf(DateTime.Today.AddDays(7).ToString("dd.MM.yyyy"), StringComparison.Ordinal);
            foreach (var document in documents)
            {
                Assert.NotNull(_server.Find("/policies/alice/" + document["Id"]));
                Assert.InRange(meeting.ShownBody.IndexOf(_server.Url + "rest/share/" + document["Id"], StringComparison.Ordinal), "<p>Agenda</p>".Length, footer);
            }

            var unsent = outlook.Open<Outlook.AppointmentItem>(Outlook.OlItemType.olAppointmentItem, "Cancelled");
            outlook.Attach(unsent, Files.Make("draft.txt", "d"));
            outlook.WaitForUploads(unsent);
            // Attaching alone has already made a second folder on the server. Discarding the
            // unsent appointment must remove that folder and leave only the sent appointment's
            // folder.
            Assert.Equal(2, _server.Children(Config.Instance.AttachmentPath).Count());
            unsent.Close(Outlook.OlInspectorClose.olDiscard);
            Assert.Equal(folder, DocumentServer.Name(_server.Children(Config.Instance.AttachmentPath).Single()));
            Assert.Contains(Messages.CloseMailWithAttachedFiles, _server.Messages.Shown);
        }
    }
}
