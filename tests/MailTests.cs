/*
 * Drives the add-in inside a simulated Outlook the way a user would. Each test opens a mail,
 * attaches files through the ribbon and file dialog, waits for the background uploads, then sends
 * or closes the mail. It then checks the recorded messages, the pane's attachment rows and the
 * folders under the attachment path. The constructor signs in and sets a unique attachment folder
 * name per test, so `Uploads()` and `Children(AttachmentPath)` see only this test's folders.
 * Uploads run on other threads, so the tests rely on polling loops and fixed sleeps rather than
 * events.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using jalteRex.Constants;
using jalteRex.General;
using jalteRex.Objects;
using jalteRex.Resources;
using jalteRex.UI.Controls;
using jalteRex.Exceptions;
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
            Config.Instance.SetFolderNameOfAttachments("mail" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The file is created empty and `SetLength` extends it without writing content, so tests
        /// can attach files several gigabytes long that read back as zeros.
        /// </summary>
        private static string Sparse(string name, long size)
        {
            var path = Files.Make(name, "");
            using (var file = new FileStream(path, FileMode.Open)) file.SetLength(size);
            return path;
        }

        /// <summary>
        /// File names of the pane's attachment rows, in row order.
        /// </summary>
        private static string[] Rows(OutlookWithAddIn outlook, Outlook.MailItem mail) =>
            outlook.Pane(mail).AttachmentPanel.SafelyAttachedFiles.Select(row => Path.GetFileName(row.Path)).ToArray();

        /// <summary>
        /// The names in each upload folder of the mail's attachment folder.
        /// </summary>
        private string[][] Uploads() =>
            _server.Children(Config.Instance.AttachmentPath)
                   .Select(folder => _server.Children(Config.Instance.AttachmentPath + "/" + DocumentServer.Name(folder)).Select(DocumentServer.Name).ToArray()).ToArray();

        [Fact]
        public void AttachedFilesAreUploadedAndSentAsProtectedLinks()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Offer 42");
            var report = Files.Make("report.txt", "the report");
            var table = Files.Make("table.csv", "a;b");

            // `Attach` returns true only when the file dialog opened and was driven.
            Assert.True(outlook.Attach(mail, report, table));
            outlook.WaitForUploads(mail);
            // Before sending, the upload folder's name ends in "_notSent"; its id is kept because
            // sending renames it.
            var folder = _server.Children(Config.Instance.AttachmentPath).Single(child => DocumentServer.Name(child).EndsWith("_notSent"));
            mail.Send();

            Assert.True(mail.Sent);
            var sent = File.ReadAllText(Directory.GetFiles(outlook.Application.OutboxFolder).Single());
            // The folder is found again by id, since its name changed.
            var renamed = DocumentServer.Name(_server.Children(Config.Instance.AttachmentPath).Single(child => (string)child["Id"] == (string)folder["Id"]));
            Assert.Matches(@"^\d{8}_\d{6}_Offer 42$", renamed);
            var documents = _server.Children(Config.Instance.AttachmentPath + "/" + renamed).ToList();
            Assert.Equal(2, documents.Count);
            foreach (var document in documents)
            {
                // Each document is expected in the sent text as a share link, the server URL plus
                // "rest/share/" plus the document id.
                Assert.Contains(_server.Url + "rest/share/" + document["Id"], sent);
                // Each uploaded document carries exactly one policy, stored under the user's
                // policies path.
                Assert.Single(document["PolicyIds"]);
                Assert.NotNull(_server.Find("/policies/alice/" + document["Id"]));
            }
            Assert.Contains(DocumentServer.Name(documents[0]), sent);
        }
    
        [Fact]
        public void WithoutSignInNoFileDialogOpens()
        {
            // Leaves the configuration with a wrong password.
            _server.SignIn(password: "wrong");
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "No sign-in");
            var opened = false;

            // `Record.Exception` catches the credentials exception; because `Attach` throws, the
            // assignment to `opened` never runs and it stays false.
            Assert.IsType<DortaRexCredentialsException>(Record.Exception(() => opened = outlook.Attach(mail, Files.Make("a.txt", "a"))));

            Assert.False(opened);
            Assert.Equal(new[] { Messages.ErrorCredentials }, _server.Messages.Shown);
        }

        [Fact]
        public void InvalidFilesAreRejectedWithTheirMessageAndTheRestGoOn()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Checks");
            // (10L << 30) + 1 is 10 GiB plus one byte, just over the per-file limit of 10 shown in
            // the expected message.
            var big = Sparse("big.bin", (10L << 30) + 1);
            var badName = Files.Make("a[1].txt", "a");
            // `again` has the same name as the `ok.txt` attached in the first call; each sits in
            // its own temp folder, so only the name collides and it is rejected as a duplicate.
            var again = Files.Make("ok.txt", "again");
            // Each part is 7 GiB, under the per-file limit; two together make 14, within the total
            // of 20, but all three make 21. None of them appears in the rows, so the whole batch
            // is rejected with a single message.
            var parts = Enumerable.Range(1, 3).Select(i => Sparse($"part{i}.bin", 7L << 30)).ToArray();

            outlook.Attach(mail, big, badName, Files.Make("ok.txt", "ok"));
            outlook.Attach(mail, again);
            outlook.Attach(mail, parts);
            outlook.WaitForUploads(mail);

            // The messages follow the order of the three `Attach` calls: both rejections of the
            // first call, then the duplicate, then the total.
            Assert.Equal(new[]
            {
                string.Format(Messages.ErrorFilesTooBig, DortaRexAgreements.GetDisplayNameOfAttachedFile(big), 10),
                string.Format(Messages.ErrorInvalidCharacter, string.Join(", ", DortaRexAgreements.InvalidCharactersForCMIS), DortaRexAgreements.GetDisplayNameOfAttachedFile(badName)),
                string.Format(Messages.ErrorDoubleFile, DortaRexAgreements.GetDisplayNameOfAttachedFile(again)),
                string.Format(Messages.ErrorFilesTotalTooBig, 20)
            }, _server.Messages.Shown);
            Assert.Equal(new[] { "ok.txt" }, Rows(outlook, mail));
            // One upload folder holding only `ok.txt`: rejected files never reach the server.
            Assert.Equal(new[] { "ok.txt" }, Uploads().Single());
            // The large files are deleted here so they do not stay in the temp folder.
            foreach (var file in parts.Append(big)) File.Delete(file);
        }

        [Fact]
        public void SendIsRefusedWhileUploadingOrWithInvalidProtection()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Protected");
            // 20L << 20 is 20 MiB, large enough that the upload is still running when `Send` is
            // called right after attaching.
            var large = Sparse("large.bin", 20L << 20);

            outlook.Attach(mail, large);
            mail.Send();
            // Sending during an upload is refused with a single `ItemCanNotBeSent`.
            Assert.Equal(new[] { Messages.ItemCanNotBeSent }, _server.Messages.Shown);
            outlook.WaitForUploads(mail);
            var protection = outlook.Pane(mail).FileProtectionControl;
            // Password protection is switched on with an empty password, and the validity field's
            // inner text box is cleared as a user would.
            protection.Find<CheckBox>("cbPassword").Checked = true;
            protection.Find<NumericUpDown>("numValidDate").Controls.OfType<TextBox>().Single().Text = "";
            _server.Messages.Shown.Clear();
            mail.Send();
            // Both problems are reported in this order, password first, and the mail stays unsent.
            Assert.Equal(new[] { string.Format(Messages.EnterPasswort, UILabels.CheckBoxPassword), Messages.EnterValidUntilDays }, _server.Messages.Shown);
            Assert.False(mail.Sent);

            protection.Find<TextBox>("tbPassword").Text = "pw";
            // With valid values the send goes through, and the password ends up in the document's
            // policy.
            protection.NumValidUntilDays = 3;
            mail.Send();
            Assert.True(mail.Sent);
            // The nested `Single` calls assert exactly one upload folder holding exactly one
            // document.
            var document = _server.Children(Config.Instance.AttachmentPath + "/" + DocumentServer.Name(_server.Children(Config.Instance.AttachmentPath).Single())).Single();
            Assert.Equal("pw", (string)_server.Find("/policies/alice/" + document["Id"])["Properties"]["ds:password"][0]);
            File.Delete(large);
        }

        [Fact]
        public void AFileThatFailsToUploadShowsItsErrorAndBlocksSendingUntilRemoved()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Moved away");
            // 50 MiB keeps the first upload busy; `moved.txt` is deleted right after attaching, so
            // the test relies on it not having been read yet.
            var large = Sparse("large.bin", 50L << 20);
            var moved = Files.Make("moved.txt", "m");

            outlook.Attach(mail, large, moved);
            File.Delete(moved);
            var pane = outlook.Pane(mail);
            // Polls at most 100 times 100 ms, about 10 seconds, until the facade reports no upload
            // running.
            for (var i = 0; i < 100 && pane.ParentTaskPane.ParentFacade.IsUploading; i++) Thread.Sleep(100);

            var rows = pane.AttachmentPanel.SafelyAttachedFiles;
            // The failed file stays `Outstanding` and is not marked `Uploaded`.
            Assert.Equal(new[] { UploadStatus.Uploaded, UploadStatus.Outstanding }, rows.Select(row => row.Status).ToArray());
            mail.Send();
            Assert.False(mail.Sent);
            // `ErrorUnknown` comes from the failed upload and `ItemCanNotBeSent` from the refused
            // send, in that order.
            Assert.Equal(new[] { Messages.ErrorUnknown, Messages.ItemCanNotBeSent }, _server.Messages.Shown);
            ((SafelyAttachedFileContextMenuStrip)rows[1].ContextMenuStrip).DeleteItem.PerformClick();
            // Once the failed row is removed through its context menu, the mail sends.
            mail.Send();
            Assert.True(mail.Sent);
            File.Delete(large);
        }

        [Fact]
        public void ClosingTheMailWhileAFileUploadsEndsItsAnimation()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Closed early");
            // 50 MiB so the upload is still running when the mail is closed.
            var large = Sparse("large.bin", 50L << 20);
            outlook.Attach(mail, large);
            var row = outlook.Pane(mail).AttachmentPanel.SafelyAttachedFiles.Single();
            // The last picture box of the row is taken as its state icon.
            var stateIcon = row.Controls.OfType<PictureBox>().Last();
            // Waits up to 200 times 10 ms, about 2 seconds, for the row to start uploading.
            for (var i = 0; i < 200 && row.Status != UploadStatus.Uploading; i++) Thread.Sleep(10);

            mail.Close(Outlook.OlInspectorClose.olDiscard);
            // The image is sampled 200 ms after closing and again 1200 ms later; the same object
            // both times means the icon is no longer being swapped.
            Thread.Sleep(200);
            var image = stateIcon.Image;
            Thread.Sleep(1200);
            Assert.Same(image, stateIcon.Image);
            // The partly uploaded file leaves no upload folder on the server.
            Assert.Empty(Uploads());
            File.Delete(large);
        }

        [Fact]
        public void UnsentUploadsLeaveTheServerWhenThePaneARowOrTheMailIsClosed()
        {
            var outlook = new OutlookWithAddIn();
            var mail = outlook.Open<Outlook.MailItem>(Outlook.OlItemType.olMailItem, "Unsent");
            outlook.Attach(mail, Files.Make("first.txt", "1"));
            outlook.WaitForUploads(mail);
            // Id of the first upload folder, kept to show that a later folder is a new one.
            var first = (string)_server.Children(Config.Instance.AttachmentPath).Single()["Id"];

            // Hiding the mail's task pane removes its unsent upload from the server.
            outlook.AddIn.CustomTaskPanes.Single(pane => pane.Window == mail.GetInspector).Visible = false;
            Assert.Empty(Uploads());
            outlook.Attach(mail, Files.Make("second.txt", "2"), Files.Make("third.txt", "3"));
            outlook.WaitForUploads(mail);
            // Only the files attached after hiding are listed, so the earlier row went with the
            // pane.
            Assert.Equal(new[] { "second.txt", "third.txt" }, Rows(outlook, mail));
            ((SafelyAttachedFileContextMenuStrip)outlook.Pane(mail).AttachmentPanel.SafelyAttachedFiles[0].ContextMenuStrip).DeleteItem.PerformClick();
            // Deleting a row through its context menu removes its file from both the pane and the
            // server.
            Assert.Equal(new[] { "third.txt" }, Rows(outlook, mail));
            Assert.NotEqual(first, (string)_server.Children(Config.Instance.AttachmentPath).Single()["Id"]);
            Assert.Equal(new[] { "third.txt" }, Uploads().Single());

            // Cleared so that only the close message is checked.
            _server.Messages.Shown.Clear();
            mail.Close(Outlook.OlInspectorClose.olDiscard);
            // Closing with attached files shows `CloseMailWithAttachedFiles`, answered with the
            // recorder's default `OK`, and the remaining uploads are removed.
            Assert.Equal(new[] { Messages.CloseMailWithAttachedFiles }, _server.Messages.Shown);
            Assert.Empty(Uploads());
        }
    }
}
