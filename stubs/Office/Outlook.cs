// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the members the add-in calls,
// as a small in-memory model. Items are written to an outbox folder when sent; storage items persist in
// Storage.xml of the application's data folder. The Outlook stand-in (OutlookHost) puts windows over it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using WordDocument = Microsoft.Office.Interop.Word.Document;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlDefaultFolders { olFolderInbox = 6 }
    public enum OlStorageIdentifierType { olIdentifyByEntryID = 0, olIdentifyByMessageClass = 1, olIdentifyBySubject = 2 }
    public enum OlUserPropertyType { olText = 1, olInteger = 20, olYesNo = 6 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }

    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_SendEventHandler Send;
        event ItemEvents_10_CloseEventHandler Close;
    }

    public interface AppointmentItemEvents_12_Event : ItemEvents_10_Event { }

    public class Application
    {
        private Inspector _activeInspector;

        /// <summary>The folder that holds Storage.xml and the Outbox folder.</summary>
        public Application(string dataFolder)
        {
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            Session = new NameSpace(this);
        }

        public string DataFolder { get; }
        public string OutboxFolder => Path.Combine(DataFolder, "Outbox");
        public NameSpace Session { get; }

        /// <summary>Raised when an item is displayed, so that the host opens a window for its inspector.</summary>
        public event Action<Inspector> InspectorOpened;

        public object CreateItem(OlItemType ItemType) =>
            ItemType == OlItemType.olMailItem ? new MailItem(this) : (object)new AppointmentItem(this);

        public Inspector ActiveInspector() => _activeInspector;

        /// <summary>Makes the inspector the active window (the host calls this when its window gets the focus).</summary>
        public void Activate(Inspector inspector) => _activeInspector = inspector;

        internal void Open(Inspector inspector)
        {
            Activate(inspector);
            InspectorOpened?.Invoke(inspector);
        }

        internal void Closed(Inspector inspector)
        {
            if (_activeInspector == inspector) _activeInspector = null;
        }
    }

    /// <summary>The main window; the backstage's ribbon controls have it as their context.</summary>
    public class Explorer { }

    public class Inspector
    {
        internal Inspector(OutlookItem item)
        {
            Item = item;
            WordEditor = new WordDocument(() => item.EditorHtml, html => item.EditorHtml = html);
        }

        internal OutlookItem Item { get; }
        public object CurrentItem => Item;
        public object WordEditor { get; }

        /// <summary>Raised when the item is closed (after sending or an uncancelled close); the host closes the window.</summary>
        public event EventHandler Closed;

        internal void OnClosed()
        {
            Item.Application.Closed(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>What mails and appointments share: subject, body, inspector, send and close.</summary>
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        private Inspector _inspector;
        private ItemEvents_10_SendEventHandler _send;
        private ItemEvents_10_CloseEventHandler _close;

        protected OutlookItem(Application application) => Application = application;

        public Application Application { get; }
        public string Subject { get; set; } = "";
        public Inspector GetInspector => _inspector ?? (_inspector = new Inspector(this));
        public bool Sent { get; private set; }

        /// <summary>The body as the inspector shows and edits it (mail: HTMLBody; appointment: its HTML body).</summary>
        public abstract string ShownBody { get; set; }

        /// <summary>The body as the Word editor sees it: HTML without the html and body tags.</summary>
        internal abstract string EditorHtml { get; set; }

        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add => _send += value; remove => _send -= value; }
        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add => _close += value; remove => _close -= value; }

        public void Display() => Application.Open(GetInspector);

        /// <summary>Raises Send; unless cancelled, writes the item to the outbox and closes it.</summary>
        public void Send()
        {
            var cancel = false;
            _send?.Invoke(ref cancel);
            if (cancel) return;
            Directory.CreateDirectory(Application.OutboxFolder);
            var name = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff_") + string.Concat(Subject.Where(c => char.IsLetterOrDigit(c) || c == ' '));
            File.WriteAllText(Path.Combine(Application.OutboxFolder, name.Trim() + ".html"), OutboxHtml());
            Sent = true;
            cancel = false;
            _close?.Invoke(ref cancel);
            GetInspector.OnClosed();
        }

        /// <summary>Raises Close; unless cancelled, the item's window closes.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            // SaveMode is ignored and nothing is saved; Outlook saves, discards or prompts as it
            // says.
            var cancel = false;
            _close?.Invoke(ref cancel);
            if (!cancel) GetInspector.OnClosed();
        }

        protected abstract string OutboxHtml();

        protected static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");
    }

    public class MailItem : OutlookItem
    {
        private static readonly Regex BodyPattern = new Regex(@"(<body[^>]*>)(.*)(</body>)", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public MailItem(Application application) : base(application) => Attachments = new Attachments();

        public string To { get; set; } = "";
        public string HTMLBody { get; set; } = "<html><body></body></html>";
        /// <summary>
        /// Setting BodyFormat changes nothing else here; in Outlook it converts the body to the new
        /// format.
        /// </summary>
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatHTML;
        public Attachments Attachments { get; }

        public override string ShownBody { get => HTMLBody; set => HTMLBody = value; }

        internal override string EditorHtml
        {
            get { var m = BodyPattern.Match(HTMLBody ?? ""); return m.Success ? m.Groups[2].Value : HTMLBody ?? ""; }
            set
            {
                var m = BodyPattern.Match(HTMLBody ?? "");
                HTMLBody = m.Success ? HTMLBody.Substring(0, m.Groups[2].Index) + value + HTMLBody.Substring(m.Groups[3].Index)
                                     : "<html><body>" + value + "</body></html>";
            }
        }

        protected override string OutboxHtml() =>
            $"<html><head><title>{Encode(Subject)}</title></head><body>\n<p>To: {Encode(To)}<br />Subject: {Encode(Subject)}<br />" +
            $"Attachments: {Encode(string.Join(", ", Attachments.Cast<Attachment>().Select(a => a.DisplayName)))}</p><hr />\n{EditorHtml}\n</body></html>";
    }

    public class AppointmentItem : OutlookItem, AppointmentItemEvents_12_Event
    {
        public AppointmentItem(Application application) : base(application) { }

        public override string ShownBody { get; set; } = "";
        internal override string EditorHtml { get => ShownBody; set => ShownBody = value; }

        protected override string OutboxHtml() =>
            $"<html><head><title>{Encode(Subject)}</title></head><body>\n<p>Appointment: {Encode(Subject)}</p><hr />\n{ShownBody}\n</body></html>";
    }

    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> _items = new List<Attachment>();

        public int Count => _items.Count;

        /// <summary>Reads the file as Outlook does; a missing file gives Outlook's error.</summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Only a file path is taken, and Type and Position are ignored; Outlook also attaches
            // an item given as the source.
            var path = Source as string;
            if (path == null || !File.Exists(path)) throw new COMException("Cannot find this file. Verify the path and file name are correct.");
            var attachment = new Attachment(Path.GetFileName(path), File.ReadAllBytes(path)) { DisplayName = DisplayName as string ?? Path.GetFileName(path) };
            _items.Add(attachment);
            return attachment;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Attachment
    {
        internal Attachment(string fileName, byte[] content)
        {
            FileName = fileName;
            Content = content;
        }

        public string FileName { get; }
        public string DisplayName { get; set; }
        public byte[] Content { get; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    public class PropertyAccessor
    {
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public void SetProperty(string SchemaName, object Value) => Properties[SchemaName] = Value;
    }

    public class NameSpace
    {
        private readonly MAPIFolder _inbox;

        internal NameSpace(Application application) => _inbox = new MAPIFolder(Path.Combine(application.DataFolder, "Storage.xml"));

        /// <summary>
        /// FolderType is ignored: every default folder is this one inbox, unlike Outlook, which
        /// returns the folder asked for.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => _inbox;
    }

    /// <summary>The inbox; its storage items are kept in one XML file.</summary>
    public class MAPIFolder
    {
        private readonly string _file;
        private readonly List<StorageItem> _storage = new List<StorageItem>();

        internal MAPIFolder(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var element in XDocument.Load(file).Root.Elements("StorageItem"))
            {
                var item = new StorageItem(this, (string)element.Attribute("Subject"));
                foreach (var property in element.Elements("UserProperty"))
                {
                    var type = (OlUserPropertyType)Enum.Parse(typeof(OlUserPropertyType), (string)property.Attribute("Type"));
                    item.UserProperties.Add((string)property.Attribute("Name"), type).Value =
                        type == OlUserPropertyType.olYesNo ? bool.Parse(property.Value)
                        : type == OlUserPropertyType.olInteger ? int.Parse(property.Value) : (object)property.Value;
                }
                _storage.Add(item);
            }
        }

        /// <summary>Returns the storage item with this subject, a new one if there is none.</summary>
        public StorageItem GetStorage(string StorageIdentifier, OlStorageIdentifierType StorageIdentifierType)
        {
            // The identifier type is ignored and the lookup is always by subject; Outlook looks by
            // entry ID or message class when asked, and does not create an item for an unknown
            // entry ID.
            var item = _storage.FirstOrDefault(s => s.Subject == StorageIdentifier);
            if (item == null) _storage.Add(item = new StorageItem(this, StorageIdentifier));
            return item;
        }

        internal void Save()
        {
            new XDocument(new XElement("Storage", _storage.Select(s => new XElement("StorageItem", new XAttribute("Subject", s.Subject),
                s.UserProperties.Cast<UserProperty>().Select(p => new XElement("UserProperty", new XAttribute("Name", p.Name),
                    new XAttribute("Type", p.Type), Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))))))).Save(_file);
        }
    }

    public class StorageItem
    {
        private readonly MAPIFolder _folder;

        internal StorageItem(MAPIFolder folder, string subject)
        {
            _folder = folder;
            Subject = subject;
        }

        public string Subject { get; }
        public UserProperties UserProperties { get; } = new UserProperties();

        /// <summary>Writes all storage items of the folder to its file.</summary>
        public void Save() => _folder.Save();
    }

    public class UserProperties : IEnumerable
    {
        private readonly List<UserProperty> _items = new List<UserProperty>();

        /// <summary>The property with this name, or null.</summary>
        public UserProperty this[object Index] => _items.FirstOrDefault(p => p.Name == (string)Index);

        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            // AddToFolderFields and DisplayFormat are ignored here; Outlook uses them to add the
            // field to the folder and to format it.
            var property = new UserProperty(Name, Type);
            _items.Add(property);
            return property;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class UserProperty
    {
        internal UserProperty(string name, OlUserPropertyType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public OlUserPropertyType Type { get; }
        public object Value { get; set; }
    }
}
