/*
 * Shared support for all test classes. `DocumentServer` runs the server executable under mono on a
 * free port with its own data folder, once for the "server" collection. Tests then inspect the
 * server's `index.json` and content files directly. It also sends all message boxes of both
 * exception services to a `RecordingMessageService`, so tests assert on text instead of dialogs.
 * `OutlookWithAddIn` builds an Outlook application and starts the add-in, and `Ui` drives modal
 * forms from a timer. Parallel runs are turned off because `Config.Instance`,
 * `ProxyCredentials.Instance` and the recorder are shared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using dsDotNetUtils.Constants.Messages;
using dsDotNetUtils.Utils.Message;
using jalteRex.Objects;
using Microsoft.Office.Core;
using Newtonsoft.Json.Linq;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The document server stand-in, started once for all tests with the user alice and the watch plugin.
    /// </summary>
    public sealed class DocumentServer : IDisposable
    {
        public const string User = "alice";
        public const string Password = "secret";
        private readonly Process _process;

        public DocumentServer()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped so the server can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            DataFolder = Path.Combine(Path.GetTempPath(), "dortaRexServer" + Guid.NewGuid().ToString("N"));
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DortaRexServer.exe");
            // The port, data folder, single user account and watch option are given on the command
            // line.
            _process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {Port} --data \"{DataFolder}\" --user {User}:{Password} --watch")
                                     { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, so no test connects before that.
            _process.StandardOutput.ReadLine();
            // The rest of the output is read away so a full pipe cannot stall the server; as a
            // background thread it does not keep the test process alive.
            new Thread(() => _process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            // Installed with the add-in: the icon that sent mails embed.
            var iconFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dortaRex Outlook Add-In", "Resources");
            Directory.CreateDirectory(iconFolder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AttachFileIcon.png"), Path.Combine(iconFolder, "AttachFileIcon.png"), true);
            // One recorder serves both exception services, so messages from either end up in the
            // same list.
            Messages = new RecordingMessageService();
            jalteRex.Exceptions.DortaRexExceptionService.MessageBoxService = Messages;
            BranoLix.Exceptions.DortaRexExceptionService.MessageBoxService = Messages;
        }

        public int Port { get; }
        public string DataFolder { get; }
        public string Url => $"http://127.0.0.1:{Port}/";
        public RecordingMessageService Messages { get; }

        /// <summary>
        /// Points the add-in's settings at this server with alice's account.
        /// </summary>
        public void SignIn(string password = Password)
        {
            // Every setting a session depends on is written again, so a test's changes do not
            // carry into the next test. The optional password lets a test sign in with a wrong
            // one.
            Config.Instance.Server = new Uri(Url);
            Config.Instance.Username = User;
            Config.Instance.Password = password;
            Config.Instance.WithAzureAd = false;
            Config.Instance.RepositoryId = "default";
            Config.Instance.ValidUntilDays = 7;
            Config.Instance.SetFolderNameOfAttachments("Outlook attachments");
            // Called after the settings change; the last step clears `Shown`, so each test starts
            // with an empty list.
            Config.Instance.ClearSession();
            Messages.Shown.Clear();
        }

        /// <summary>
        /// Reads and parses the file on every access, so each call sees the server's current state,
        /// and editing the returned objects does not change the server.
        /// </summary>
        public JObject Index => JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "index.json")));

        /// <summary>
        /// The stored object at a path, e.g. "/home/alice", or null.
        /// </summary>
        public JObject Find(string path)
        {
            var objects = (JObject)Index["Objects"];
            // Starting at "root", each path segment picks the first object whose parent is the
            // current id and whose name matches; "/home/alice" goes root → id of "home" → id of
            // "alice". A missing segment returns null, and an empty path returns the root object.
            string id = "root";
            foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                id = objects.Properties().FirstOrDefault(o => (string)o.Value["ParentId"] == id && Name((JObject)o.Value) == name)?.Name;
                if (id == null) return null;
            }
            var found = (JObject)objects[id];
            // Ids are the property keys of "Objects", not values, so the id is copied into the
            // returned object for callers.
            found["Id"] = id;
            return found;
        }

        public IEnumerable<JObject> Children(string path)
        {
            var id = (string)Find(path)?["Id"];
            // The list is built at once and each child gets its id added, as in `Find`.
            return ((JObject)Index["Objects"]).Properties().Where(o => (string)o.Value["ParentId"] == id)
                                                 .Select(o => { var child = (JObject)o.Value; child["Id"] = o.Name; return child; }).ToList();
        }

        /// <summary>
        /// `cmis:name` is stored as an array; its first entry is the name.
        /// </summary>
        public static string Name(JObject stored) => (string)stored["Properties"]["cmis:name"][0];

        /// <summary>
        /// Content is stored in the file `content/&lt;id&gt;` of the data folder.
        /// </summary>
        public byte[] Content(string id) => File.ReadAllBytes(Path.Combine(DataFolder, "content", id));

        public void Dispose()
        {
            // Only the process is stopped; the data folder stays on disk.
            _process.Kill();
        }
    }

    /// <summary>
    /// Ties the "server" collection name used by the test classes to one shared `DocumentServer`.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<DocumentServer> { }

    public class RecordingMessageService : IMessageService
    {
        public List<string> Shown { get; } = new List<string>();
        public DialogResult Answer { get; set; } = DialogResult.OK;

        public DialogResult Show(MessageType type, string message)
        {
            // The lock serializes adds from different threads.
            lock (Shown) Shown.Add(message);
            // Every message gets the same answer, `OK` unless a test sets another.
            return Answer;
        }
    }

    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; }
        /// <summary>
        /// Tests pass an item's inspector here, or null.
        /// </summary>
        public dynamic Context { get; }
        public string Tag => "";
    }

    /// <summary>
    /// Outlook as the host program builds it, with the add-in started.
    /// </summary>
    internal class OutlookWithAddIn
    {
        public OutlookWithAddIn(string dataFolder = null)
        {
            // Without a data folder each instance gets a new empty one.
            Application = new Outlook.Application(dataFolder ?? Path.Combine(Path.GetTempPath(), "outlook" + Guid.NewGuid().ToString("N")));
            AddIn = new jalteRex.ThisAddIn();
            // The host's order: initialize with the application and a task pane collection, then
            // start, then ask for the ribbon.
            AddIn.Initialize(Application, new Microsoft.Office.Tools.CustomTaskPaneCollection(Application));
            AddIn.OnStartup();
            Ribbon = (jalteRex.UI.RibbonFunctionality.RibbonExtensibility)AddIn.GetRibbonExtensibility();
        }

        public Outlook.Application Application { get; }
        public jalteRex.ThisAddIn AddIn { get; }
        public jalteRex.UI.RibbonFunctionality.RibbonExtensibility Ribbon { get; }

        public T Open<T>(Outlook.OlItemType type, string subject) where T : Outlook.OutlookItem
        {
            var item = (T)Application.CreateItem(type);
            item.Subject = subject;
            // Displaying the item gives it the inspector that `Attach` and `Pane` use.
            item.Display();
            return item;
        }

        /// <summary>
        /// Clicks "attach file safely" in the item's window and picks the files in the file dialog
        /// that opens; returns whether a file dialog opened.
        /// </summary>
        public bool Attach(Outlook.OutlookItem item, params string[] files) =>
            Ui.WhenShown("DialogForm", dialog =>
            {
                // Takes the first control whose exact type is `ComboBox` with `DropDown` style,
                // the file name box; each path is quoted and joined by spaces, so several files go
                // into one entry.
                Ui.All(dialog).OfType<ComboBox>().First(combo => combo.GetType() == typeof(ComboBox) && combo.DropDownStyle == ComboBoxStyle.DropDown)
                              .Text = string.Join(" ", files.Select(file => "\"" + file + "\""));
                // Clicks the button labelled "Open".
                Ui.All(dialog).OfType<Button>().First(button => button.Text == "Open").PerformClick();
            }, () => Ribbon.ButtonAttach_Click(new RibbonControl("ButtonAttach", item.GetInspector)));

        /// <summary>
        /// The control of the first task pane whose window is the item's inspector.
        /// </summary>
        public jalteRex.UI.Controls.DortaRexAttachmentControl Pane(Outlook.OutlookItem item) =>
            (jalteRex.UI.Controls.DortaRexAttachmentControl)AddIn.CustomTaskPanes.First(pane => pane.Window == item.GetInspector).Control;

        /// <summary>
        /// Waits until no file of the item's pane is outstanding or uploading.
        /// </summary>
        public void WaitForUploads(Outlook.OutlookItem item)
        {
            var files = Pane(item).AttachmentPanel.SafelyAttachedFiles;
            // Polls at most 300 times 100 ms, about 30 seconds; a row that stays `Outstanding`
            // makes the wait run the full time.
            for (var i = 0; i < 300 && files.Any(file => file.Status != jalteRex.Constants.UploadStatus.Uploaded); i++) Thread.Sleep(100);
            // Gives work that follows the last status change another 200 ms.
            Thread.Sleep(200);
        }
    }

    public static class Ui
    {
        /// <summary>
        /// Runs open, which shows a modal form; when a form whose type name contains formType has been shown
        /// for half a second, act drives it (a form still open a moment later is closed). Returns whether one was shown.
        /// Mono's file dialog fills its list on a worker thread that waits for the UI thread: a click on
        /// "Open" before that thread is done deadlocks, so no form is driven as soon as it appears.
        /// </summary>
        public static bool WhenShown(string formType, Action<Form> act, Action open)
        {
            // Shared by the tick handler and the code after `open()` returns.
            Form shown = null;
            var visibleTicks = 0;
            ExceptionDispatchInfo failure = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            // The Windows Forms timer ticks on the UI thread while `open()` is inside the modal
            // loop, so `act` can work with the form's controls.
            timer.Tick += (sender, e) =>
            {
                // A tick after `act` closes the driven form if it is still open, which ends the
                // modal loop.
                if (shown != null)
                {
                    shown.Close();
                    return;
                }
                var visible = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().FullName.Contains(formType));
                // The fifth tick that finds the form visible, about 500 ms at 100 ms each, is the
                // first one to drive it.
                if (visible == null || ++visibleTicks < 5) return;
                shown = visible;
                try { act(shown); }
                catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex); }
            };
            timer.Start();
            try { open(); }
            finally { timer.Dispose(); }
            failure?.Throw();
            return shown != null;
        }

        /// <summary>
        /// Depth first, each control listed before its children.
        /// </summary>
        public static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));

        /// <summary>
        /// `Single` throws when no control or more than one control of that type has the name.
        /// </summary>
        public static T Find<T>(this Control parent, string name) where T : Control => All(parent).OfType<T>().Single(control => control.Name == name);
    }

    public static class Files
    {
        public static string Make(string name, string content)
        {
            // Each file gets its own new folder, so files with the same name, like the two
            // `ok.txt`, can exist at once and keep their names.
            var folder = Path.Combine(Path.GetTempPath(), "files" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }
    }
}
