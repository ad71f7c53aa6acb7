/*
 * Tests the proxy settings form, the saved proxy settings and the `Proxy` module that reads them.
 * The form is modal, so each test opens it through `Ui.WhenShown` and drives it from the callback.
 * The callback fills the fields, clicks Save or Cancel and reads the error label and
 * `DialogResult`. `ProxyCredentials.Instance` and the application config file are shared by all
 * tests, so the tests that change them restore them in `finally` blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using BranoLix.Proxy;
using BranoLix.Resources;
using BranoLix.UI.Forms;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class ProxyTests
    {
        private readonly DocumentServer _server;

        public ProxyTests(DocumentServer server)
        {
            _server = server;
            _server.SignIn();
        }

        /// <summary>
        /// Turns on a manual proxy with credentials, fills the four fields and clicks Save. The
        /// form stays open when validation fails, so one form can take several attempts.
        /// </summary>
        private static void Fill(Form form, string address, string port, string user, string password)
        {
            form.Find<CheckBox>("cbUseProxy").Checked = true;
            form.Find<CheckBox>("cbAutoDetect").Checked = false;
            form.Find<CheckBox>("cbProvideCredentials").Checked = true;
            form.Find<TextBox>("tbProxyAddress").Text = address;
            form.Find<TextBox>("tbProxyPort").Text = port;
            form.Find<TextBox>("tbProxyUserName").Text = user;
            form.Find<TextBox>("tbProxyPassword").Text = password;
            form.Find<Button>("btnSave").PerformClick();
        }

        /// <summary>
        /// Opens `ProxyForm` modally; `act` runs once the form has been visible for about half a
        /// second, and the call returns whether it appeared.
        /// </summary>
        private static bool ShowProxyForm(Action<Form> act) => Ui.WhenShown("ProxyForm", act, () => { using (var form = new ProxyForm()) form.ShowDialog(); });

        [Fact]
        public void FormShowsWhatIsWrongInItsErrorLabel()
        {
            // Each tuple is (address, port, user, password, expected label). Port 70000 is above
            // 65535, and "bad host!" contains a space and "!".
            var cases = new[]
            {
                ("", "", "u", "p", UILabels.ProvideProxyUrlAndPort), ("proxy.example", "", "u", "p", UILabels.ProvideProxyPort),
                ("", "8080", "u", "p", UILabels.ProvideProxyUrl), ("bad host!", "8080", "u", "p", UILabels.ProvideValidProxyUrl),
                ("proxy.example", "70000", "u", "p", UILabels.ProvideValidProxyPort), ("proxy.example", "8080", "", "", UILabels.ProvideProxyUserNameAndPassword),
                ("proxy.example", "8080", "", "p", UILabels.ProvideProxyUserName), ("proxy.example", "8080", "u", "", UILabels.ProvideProxyPassword)
            };
            var shown = new List<string>();
            // A known address before the test shows that the failed saves and the Cancel leave the
            // stored settings untouched.
            ProxyCredentials.Instance.ProxyAddress = "before.example";

            Assert.True(ShowProxyForm(form =>
            {
                foreach (var (address, port, user, password, _) in cases)
                {
                    Fill(form, address, port, user, password);
                    // " closed" is appended when Save changed `DialogResult`, so a case that
                    // closes the form no longer matches its expected label.
                    shown.Add(form.Find<Label>("lblError").Text + (form.DialogResult == DialogResult.None ? "" : " closed"));
                }
                form.Find<Button>("btnCancel").PerformClick();
            }));

            Assert.Equal(Array.ConvertAll(cases, c => c.Item5), shown);
            Assert.Equal("before.example", ProxyCredentials.Instance.ProxyAddress);
            // Validation problems appear only in the label, never as message boxes.
            Assert.Empty(_server.Messages.Shown);
        }

        [Fact]
        public void SaveStoresTheSettingsAndPutsTheModuleIntoTheConfig()
        {
            // The test process's config file; Save rewrites it, so its text is kept and written
            // back in `finally`.
            var configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var config = File.ReadAllText(configFile);
            var result = DialogResult.None;
            try
            {
                Assert.True(ShowProxyForm(form =>
                {
                    Fill(form, "127.0.0.1", "3128", "bob", "pw");
                    result = form.DialogResult;
                }));

                Assert.Equal(DialogResult.OK, result);
                // A successful save asks for a restart through a message.
                Assert.Equal(new[] { UILabels.ProxyRestart }, _server.Messages.Shown);
                var proxy = ProxyCredentials.Instance;
                Assert.Equal((true, false, "127.0.0.1", "3128", "bob", "pw"), (proxy.ProxyEnabled, proxy.ProxyAutoDetect, proxy.ProxyAddress, proxy.ProxyPort, proxy.ProxyUserName, proxy.ProxyPassword));
                // Save is expected to write `system.net/defaultProxy` with `enabled="true"` and a
                // `module` naming the `Proxy` class.
                var defaultProxy = XDocument.Load(configFile).Root.Element("system.net").Element("defaultProxy");
                Assert.Equal("true", (string)defaultProxy.Attribute("enabled"));
                Assert.Equal("BranoLix.Proxy.Proxy, BranoLix", (string)defaultProxy.Element("module").Attribute("type"));

                // Reopening the form shows the saved address, port and user with credentials
                // switched on.
                Assert.True(ShowProxyForm(form =>
                {
                    Assert.Equal(("127.0.0.1", "3128", "bob", true), (form.Find<TextBox>("tbProxyAddress").Text, form.Find<TextBox>("tbProxyPort").Text,
                                                                      form.Find<TextBox>("tbProxyUserName").Text, form.Find<CheckBox>("cbProvideCredentials").Checked));
                    form.Find<Button>("btnCancel").PerformClick();
                }));
            }
            finally
            {
                File.WriteAllText(configFile, config);
                // The singleton would otherwise stay enabled for later tests.
                ProxyCredentials.Instance.ProxyEnabled = false;
            }
        }

        [Fact]
        public void ProxyAnswersFollowTheSettings()
        {
            var settings = ProxyCredentials.Instance;
            // `Proxy` reads the shared settings at the time of each call, so changing `settings`
            // below changes its answers without making a new instance.
            var proxy = new BranoLix.Proxy.Proxy();
            var destination = new Uri("http://example.org/file");
            try
            {
                settings.ProxyEnabled = false;
                Assert.True(proxy.IsBypassed(destination));
                // A disabled proxy bypasses every address, and `GetProxy` returns the destination
                // itself.
                Assert.Equal(destination, proxy.GetProxy(destination));

                settings.ProxyAutoDetect = false;
                settings.ProxyAddress = "proxy.example";
                settings.ProxyPort = "3128";
                settings.ProxyUserName = "";
                settings.ProxyEnabled = true;
                Assert.False(proxy.IsBypassed(destination));
                Assert.Equal(new Uri("http://proxy.example:3128/"), proxy.GetProxy(destination));
                // With an empty user name, no credentials are given.
                Assert.Null(proxy.Credentials);

                settings.ProxyUserName = "bob";
                settings.ProxyPassword = "pw";
                // With user and password set, the same instance now returns credentials for Basic
                // authentication.
                var credential = proxy.Credentials.GetCredential(destination, "Basic");
                Assert.Equal(("bob", "pw"), (credential.UserName, credential.Password));
            }
            finally
            {
                settings.ProxyEnabled = false;
            }
        }
    }
}
