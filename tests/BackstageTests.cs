/*
 * Drives the add-in's backstage dialogs through their ribbon callbacks: the connection form, the
 * options form and the tutorial. The connection form keeps the stored server, user and password
 * unless a sign-in succeeds. The options form validates the folder name and the valid-until days.
 * The tutorial's pages are walked with Next and Back. Each dialog is handled inside Ui.WhenShown,
 * and the messages the add-in shows are gathered in _server.Messages.Shown and compared in the
 * order they appeared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using jalteRex.DotCMIS;
using jalteRex.General;
using jalteRex.Objects;
using jalteRex.Resources;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class BackstageTests
    {
        private readonly DocumentServer _server;
        /// <summary>
        /// This field is created anew for each test, since xUnit makes a new class instance per
        /// test.
        /// </summary>
        private readonly OutlookWithAddIn _outlook = new OutlookWithAddIn();

        public BackstageTests(DocumentServer server)
        {
            _server = server;
            _server.SignIn();
        }

        /// <summary>
        /// Fills the connection form and clicks Save. A refused save leaves the form open with
        /// DialogResult None, which the callers check.
        /// </summary>
        private static void Save(Form form, string server, string user, string password)
        {
            form.Find<TextBox>("tbServer").Text = server;
            form.Find<TextBox>("tbUser").Text = user;
            form.Find<TextBox>("tbPassword").Text = password;
            form.Find<Button>("btnSave").PerformClick();
        }

        [Fact]
        public void ServerChangeKeepsOnlyAnAccountThatSignsIn()
        {
            Config.Instance.Server = new Uri("http://old.example/");
            Config.Instance.Username = "nobody";
            Config.Instance.Password = "none";
            var stayedOpen = new List<DialogResult>();
            var azureStored = true;
            void ChangeServer(Action<Form> act) =>
                Assert.True(Ui.WhenShown("ConnectionForm", act, () => _outlook.Ribbon.ChangeServerButton_Click(new RibbonControl("ButtonServer", null))));

            ChangeServer(form =>
            {
                // Three refused saves, in this order: an address that doesn't parse, an address
                // expected to fail to connect, and the right server with a wrong password. Each
                // gives its own message, matched in order below.
                foreach (var (server, password) in new[] { ("not a url", DocumentServer.Password), ("http://127.0.0.1:1/", DocumentServer.Password), (_server.Url, "wrong") })
                {
                    Save(form, server, DocumentServer.User, password);
                    stayedOpen.Add(form.DialogResult);
                }
                // With Azure AD checked, the save fails because the test server reports Azure as
                // not enabled, so WithAzureAd is still false when read.
                form.Find<CheckBox>("cbAzureAd").Checked = true;
                form.Find<Button>("btnSave").PerformClick();
                azureStored = Config.Instance.WithAzureAd;
                form.Find<Button>("btnCancel").PerformClick();
            });

            Assert.Equal(new[]
            {
                string.Format(Messages.InvalidServerAddress, "not a url"), Messages.ErrorConnection, Messages.ErrorCredentials,
                string.Format(Messages.AzureAdSignInFailed, $"AzureConfig was retrieved, but azure is not enabled on '{_server.Url}'")
            }, _server.Messages.Shown);
            Assert.All(stayedOpen, result => Assert.Equal(DialogResult.None, result));
            Assert.False(azureStored);
            // After Cancel, none of the values typed in the four attempts has been stored.
            Assert.Equal(("http://old.example/", "nobody", "none"), (Config.Instance.Server.AbsoluteUri, Config.Instance.Username, Config.Instance.Password));

            // An open session is set first so that the test can check a successful change drops
            // it.
            Config.Instance.Session = SessionUtils.CreateSession(new Uri(_server.Url + "cmis/atom11/"), DocumentServer.User, DocumentServer.Password, "default");
            var result = DialogResult.None;
            ChangeServer(form =>
            {
                Save(form, _server.Url, "Alice", DocumentServer.Password);
                result = form.DialogResult;
            });
            Assert.Equal(DialogResult.OK, result);
            // The user typed as Alice is stored as alice.
            Assert.Equal((_server.Url, "alice", DocumentServer.Password), (Config.Instance.Server.AbsoluteUri, Config.Instance.Username, Config.Instance.Password));
            Assert.Null(Config.Instance.Session);
        }

        [Fact]
        public void OptionsAreCheckedSavedAndRestoredOnCancel()
        {
            void ChangeOptions(string folder, string days, bool cancel)
            {
                Assert.True(Ui.WhenShown("OptionForm", form =>
                {
                    form.Find<TextBox>("tbFolder").Text = folder;
                    // The days are typed into the up-down's inner text box so that the typed text
                    // goes through the form's own check. Setting Value instead would throw for a
                    // number outside Minimum to Maximum.
                    form.Find<NumericUpDown>("numValidDate").Controls.OfType<TextBox>().Single().Text = days;
                    form.Find<Button>("btnSave").PerformClick();
                    if (cancel) form.Find<Button>("btnCancel").PerformClick();
                }, () => _outlook.Ribbon.ChangeOptionsButton_Click(new RibbonControl("ButtonOptions", null))));
            }

            // An empty day count and the folder name "." are each refused with a message and then
            // cancelled, so the defaults ".Outlook attachments" and 7 remain.
            ChangeOptions("Changed", "", true);
            ChangeOptions(".", "3", true);
            Assert.Equal(new[]
            {
                Messages.EnterValidUntilDays,
                string.Format(Messages.CheckFolderName, Environment.NewLine, string.Join(", ", DortaRexAgreements.InvalidFolderNames), string.Join(", ", DortaRexAgreements.InvalidCharactersForCMIS))
            }, _server.Messages.Shown);
            Assert.Equal((".Outlook attachments", 7), (Config.Instance.FolderNameOfAttachments, Config.Instance.ValidUntilDays));

            ChangeOptions("Shared", "14", false);
            // The saved folder name gets a leading dot: Shared is stored as .Shared.
            Assert.Equal((".Shared", 14), (Config.Instance.FolderNameOfAttachments, Config.Instance.ValidUntilDays));

            // A typed value out of range is refused with its message; the days before stay.
            _server.Messages.Shown.Clear();
            ChangeOptions("Shared", "400", false);
            Assert.Equal(new[] { Messages.LargeExpirationDateEntered }, _server.Messages.Shown);
            Assert.Equal(14, Config.Instance.ValidUntilDays);
        }

        [Fact]
        public void TutorialWalksItsFivePagesAndClosesAtEitherEnd()
        {
            var titles = new List<string>();
            Form tutorial = null;
            void Walk(params string[] buttons) =>
                Assert.True(Ui.WhenShown("TutorialBaseForm", form =>
                {
                    tutorial = form;
                    foreach (var button in buttons)
                    {
                        // Each step records the page title and the clicked button's caption before
                        // the click, for example the welcome title with Next.
                        titles.Add(form.Find<Label>("lblTitle").Text + "|" + form.Find<Button>(button).Text);
                        form.Find<Button>(button).PerformClick();
                    }
                }, () => _outlook.Ribbon.LinkTutorial_OnAction(new RibbonControl("LinkTutorial", null))));

            // Trace: welcome, add files, file protection, watch files (Back), file protection,
            // watch files, settings. On the settings page the Next button reads Ready and the
            // click closes the form, so the five pages are passed with one step back.
            Walk("btnNext", "btnNext", "btnNext", "btnBack", "btnNext", "btnNext", "btnNext");
            Assert.True(tutorial.IsDisposed);
            // On the first page the Back button reads Cancel, and clicking it closes the tutorial.
            Walk("btnBack");
            Assert.True(tutorial.IsDisposed);

            var next = "|" + UILabels.ButtonNext;
            Assert.Equal(new[]
            {
                UILabels.TutorialWelcome + next, UILabels.TutorialAddFilesTitle + next, UILabels.TutorialFileProtectionTitle + next,
                UILabels.TutorialWatchFilesTitle + "|" + UILabels.ButtonBack, UILabels.TutorialFileProtectionTitle + next,
                UILabels.TutorialWatchFilesTitle + next, UILabels.TutorialSettingsTitle + "|" + UILabels.ButtonReady,
                UILabels.TutorialWelcome + "|" + UILabels.ButtonCancel
            }, titles);
        }
    }
}
