/*
 * Checks three things the add-in does as it starts. It checks the ribbon XML for each window type
 * and calls back into `RibbonExtensibility`. It checks the update check against a file served by
 * the document server, with the user's answer taken from `RecordingMessageService.Answer`. It
 * checks that settings from the old Outlook storage item are migrated on first start and left
 * alone on the next start.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BranoLix.Proxy;
using dsDotNetUtils.Utils.General;
using jalteRex.General;
using jalteRex.Objects;
using jalteRex.Resources;
using jalteRex.UI.RibbonFunctionality;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    [Collection("server")]
    public class StartTests
    {
        private readonly DocumentServer _server;

        public StartTests(DocumentServer server)
        {
            _server = server;
            _server.SignIn();
        }

        [Fact]
        public void EachRibbonNamesExistingCallbacksThatGiveValues()
        {
            var ribbon = new OutlookWithAddIn().Ribbon;
            foreach (var window in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Compose", "Microsoft.Outlook.Appointment" })
            {
                // Every element of the ribbon XML for this window, however deeply nested.
                var controls = XDocument.Parse(ribbon.GetCustomUI(window)).Descendants().ToList();
                // The explorer ribbon must hold the tab and the compose windows the attach button.
                Assert.Contains(controls, control => (string)control.Attribute("id") == (window.EndsWith("Explorer") ? "TabDortaRex" : "ButtonAttach"));
                foreach (var control in controls)
                foreach (var callback in control.Attributes().Where(attribute => attribute.Name.LocalName.StartsWith("get") || attribute.Name.LocalName.StartsWith("on")))
                {
                    // A callback must be a public instance method taking exactly one
                    // `IRibbonControl`; other signatures count as missing.
                    var method = typeof(RibbonExtensibility).GetMethod(callback.Value, new[] { typeof(IRibbonControl) });
                    Assert.True(method != null, window + " names a missing callback " + callback.Value);
                    // `on…` callbacks are only checked for existence, because calling them would
                    // act.
                    if (!callback.Name.LocalName.StartsWith("get")) continue;
                    // Each `get…` callback is called with the control's id and no context and must
                    // not return null or "".
                    var value = method.Invoke(ribbon, new object[] { new RibbonControl((string)control.Attribute("id"), null) });
                    Assert.False(value == null || value as string == "", callback.Value + " gives no value");
                }
            }
            // The explorer ribbon must link to the FAQ address.
            Assert.Contains($"target=\"{DortaRexAgreements.UriFaq}\"", ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
        }

        [Fact]
        public void NewerVersionIsDownloadedWhenTheUserAgrees()
        {
            // Files placed in the server's data folder under "melratro" are served at `Url +
            // "melratro/…"`; the executable is copied only to have known bytes to download.
            var melratro = Path.Combine(_server.DataFolder, "melratro");
            Directory.CreateDirectory(melratro);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DortaRexServer.exe"), Path.Combine(melratro, "update.exe"), true);
            // The advertised version 9.0.0 is compared with the add-in's own version, expected as
            // 1.0.0 in the message.
            File.WriteAllText(Path.Combine(melratro, "update.xml"), "<dortaRex><updateInfo><currentVersionOutlookAddin>9.0.0</currentVersionOutlookAddin>" +
                $"<downloadUrlOutlookAddin>{_server.Url}melratro/update.exe</downloadUrlOutlookAddin></updateInfo></dortaRex>");
            var downloaded = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dortaRex Outlook Add-In", "Update", "update.exe");
            try
            {
                // Each round deletes any earlier download, clears messages, sets the answer the
                // recorder returns, and starts a new add-in, which runs the update check.
                foreach (var answer in new[] { DialogResult.No, DialogResult.Yes })
                {
                    File.Delete(downloaded);
                    _server.Messages.Shown.Clear();
                    _server.Messages.Answer = answer;
                    new OutlookWithAddIn();

                    Assert.Equal(new[] { string.Format(Messages.UpdateAvailable, "9.0.0", "1.0.0") }, _server.Messages.Shown);
                    // The file is downloaded only after a Yes.
                    Assert.Equal(answer == DialogResult.Yes, File.Exists(downloaded));
                }
                // The downloaded bytes must match the served file exactly.
                Assert.Equal(File.ReadAllBytes(Path.Combine(melratro, "update.exe")), File.ReadAllBytes(downloaded));
            }
            finally
            {
                // Restores the default answer and removes the update info, so add-in starts in
                // later tests find no update.
                _server.Messages.Answer = DialogResult.OK;
                File.Delete(Path.Combine(melratro, "update.xml"));
            }
        }

        [Fact]
        public void OldSettingsAreMigratedOnFirstStartOnly()
        {
            // A new Outlook data folder, so the storage item starts empty.
            var dataFolder = Path.Combine(Path.GetTempPath(), "outlook" + Guid.NewGuid().ToString("N"));
            var storage = new Outlook.Application(dataFolder).Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox)
                                                             .GetStorage("dortaRex Outlook Add-In AddInSettings", Outlook.OlStorageIdentifierType.olIdentifyBySubject);
            // Each pair becomes a text user property of the storage item; the password goes
            // through `CryptoUtils`, and the migrated value must match the plain text.
            foreach (var old in new[] { ("username", "Bob"), ("password", CryptoUtils.Obfuscate("bobs secret")), ("server", _server.Url),
                                        ("attachmentFolder", ".Old files"), ("proxyAddress", "proxy.example"), ("proxyPort", "3128") })
            {
                storage.UserProperties.Add(old.Item1, Outlook.OlUserPropertyType.olText).Value = old.Item2;
            }
            storage.Save();
            // Both first-use flags are set so that the next start migrates.
            Config.Instance.FirstUse = true;
            ProxyCredentials.Instance.ProxySettingsFirstUse = true;

            new OutlookWithAddIn(dataFolder);

            // The user name is expected in lower case, the server as a `Uri`, and `FirstUse`
            // cleared by the migration.
            Assert.Equal(("bob", "bobs secret", new Uri(_server.Url), ".Old files", false),
                         (Config.Instance.Username, Config.Instance.Password, Config.Instance.Server, Config.Instance.FolderNameOfAttachments, Config.Instance.FirstUse));
            Assert.Equal(("proxy.example", "3128", false), (ProxyCredentials.Instance.ProxyAddress, ProxyCredentials.Instance.ProxyPort, ProxyCredentials.Instance.ProxySettingsFirstUse));
            // Settings changed after the migration must survive a second start on the same data
            // folder, so migration runs only once.
            Config.Instance.Username = "carol";
            ProxyCredentials.Instance.ProxyAddress = "";
            new OutlookWithAddIn(dataFolder);
            Assert.Equal(("carol", ""), (Config.Instance.Username, ProxyCredentials.Instance.ProxyAddress));
        }
    }
}
