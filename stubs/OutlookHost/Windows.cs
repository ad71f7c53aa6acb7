// Stand-in for Outlook's windows: the main window (explorer) with the add-in's backstage tab, and inspector
// windows for mails and appointments with their ribbon tab and custom task panes. Ribbon XML (Office customUI
// 2009/07) is turned into WinForms controls whose callbacks are called by name on the add-in's ribbon object.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    internal class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public dynamic Context { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>A window with a ribbon and a status line that shows what failed, as Office reports add-in errors.</summary>
    internal class HostWindow : Form
    {
        private readonly Label _status = new Label { Dock = DockStyle.Bottom, Height = 22, BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly object _context;
        protected IRibbonExtensibility Ribbon;

        protected HostWindow(object context)
        {
            _context = context;
            Width = 900;
            Height = 700;
            Controls.Add(_status);
        }

        public void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            _status.Text = e.GetType().Name + ": " + e.Message;
            Console.Error.WriteLine(e);
        }

        public bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
        }

        private object Call(string callback, XElement element)
        {
            object result = null;
            Guard(() =>
            {
                BeforeCallback();
                // Callbacks are looked up by name alone and are always invoked with just the
                // control. Office, unlike this stub, also passes extra arguments to some
                // callbacks, such as the pressed state to a toggle button's onAction.
                var method = Ribbon.GetType().GetMethod(callback) ?? throw new MissingMethodException(Ribbon.GetType().Name, callback);
                var control = new RibbonControl { Id = (string)element.Attribute("id"), Tag = (string)element.Attribute("tag"), Context = _context };
                result = method.Invoke(Ribbon, new object[] { control });
            });
            return result;
        }

        /// <summary>Called before each callback; an inspector window makes itself the active one, as its ribbon is clicked.</summary>
        protected virtual void BeforeCallback() { }

        /// <summary>An attribute's value, from its get... callback when the element names one.</summary>
        protected object Get(XElement element, string attribute)
        {
            // Only a get callback or the literal attribute is used. The image attribute is not
            // resolved through the customUI loadImage callback as it is in Office, so a static
            // image gives a string and no picture.
            var callback = (string)element.Attribute("get" + char.ToUpper(attribute[0]) + attribute.Substring(1));
            return callback != null ? Call(callback, element) : (string)element.Attribute(attribute);
        }

        /// <summary>Parses the ribbon XML this window kind gets, or returns null when the add-in gives none.</summary>
        protected XElement CustomUI(string ribbonId)
        {
            string xml = null;
            if (Ribbon != null) Guard(() => xml = Ribbon.GetCustomUI(ribbonId));
            return string.IsNullOrEmpty(xml) ? null : XElement.Parse(xml);
        }

        /// <summary>Turns a ribbon or backstage element into a control.</summary>
        protected Control Build(XElement element)
        {
            var label = Get(element, "label") as string;
            // Attributes such as visible, enabled, getVisible and getEnabled are not read, so
            // every control is shown and enabled even where Office would hide or disable it.
            switch (element.Name.LocalName)
            {
                case "button":
                    var large = (string)element.Attribute("size") == "large" || (string)element.Attribute("style") == "large";
                    var button = new Button { Text = label, AutoSize = true, MinimumSize = new Size(large ? 90 : 0, large ? 70 : 0) };
                    if (Get(element, "image") is Image image)
                    {
                        button.Image = new Bitmap(image, large ? new Size(32, 32) : new Size(16, 16));
                        button.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
                    }
                    if (Get(element, "screentip") is string tip) _toolTip.SetToolTip(button, tip);
                    button.Click += (s, e) => OnAction(element);
                    return button;
                case "labelControl":
                    return new Label { Text = label, AutoSize = true, MaximumSize = new Size(380, 0), Margin = new Padding(3, 6, 3, 3) };
                case "hyperlink":
                    var link = new LinkLabel { Text = label, AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
                    link.LinkClicked += (s, e) => OnAction(element);
                    return link;
                case "imageControl":
                    return new PictureBox { Image = Get(element, "image") as Image, SizeMode = PictureBoxSizeMode.AutoSize };
                case "group":
                    var box = Flow(FlowDirection.TopDown);
                    box.BorderStyle = BorderStyle.FixedSingle;
                    box.Controls.Add(new Label { Text = label, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
                    var items = Flow(element.Ancestors().Any(a => a.Name.LocalName == "ribbon") ? FlowDirection.LeftToRight : FlowDirection.TopDown);
                    if (Get(element, "helperText") is string helperText) items.Controls.Add(new Label { Text = helperText, AutoSize = true, ForeColor = Color.DimGray });
                    foreach (var child in element.Elements().SelectMany(c => c.Name.LocalName.EndsWith("Items") || c.Name.LocalName == "primaryItem" ? c.Elements() : new[] { c }))
                        items.Controls.Add(Build(child));
                    box.Controls.Add(items);
                    return box;
                case "layoutContainer":
                    var container = Flow((string)element.Attribute("layoutChildren") == "vertical" ? FlowDirection.TopDown : FlowDirection.LeftToRight);
                    foreach (var child in element.Elements()) container.Controls.Add(Build(child));
                    return container;
                default:
                    // Other elements, such as checkboxes, menus or edit boxes, become a
                    // placeholder label with no behaviour, where Office shows working controls.
                    return new Label { Text = "(" + element.Name.LocalName + ")", AutoSize = true };
            }
        }

        protected static FlowLayoutPanel Flow(FlowDirection direction) =>
            new FlowLayoutPanel { FlowDirection = direction, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };

        /// <summary>onAction is called back; a hyperlink without it opens its target.</summary>
        private void OnAction(XElement element)
        {
            var onAction = (string)element.Attribute("onAction");
            if (onAction != null) Call(onAction, element);
            else if (Get(element, "target") is string target) Guard(() => Process.Start(target));
        }
    }

    /// <summary>The main window: new mail and new appointment, and the add-in's backstage tab.</summary>
    internal class ExplorerWindow : HostWindow
    {
        private readonly Outlook.Application _application;
        private readonly CustomTaskPaneCollection _taskPanes;
        private readonly Panel _backstage = new Panel { Dock = DockStyle.Fill, AutoScroll = true };

        public ExplorerWindow(Outlook.Application application, CustomTaskPaneCollection taskPanes) : base(new Outlook.Explorer())
        {
            _application = application;
            _taskPanes = taskPanes;
            Text = "Outlook - " + application.DataFolder;
            var buttons = Flow(FlowDirection.LeftToRight);
            buttons.Dock = DockStyle.Top;
            buttons.Controls.Add(NewItemButton("New mail", Outlook.OlItemType.olMailItem));
            buttons.Controls.Add(NewItemButton("New appointment", Outlook.OlItemType.olAppointmentItem));
            Controls.Add(_backstage);
            Controls.Add(buttons);
            _backstage.BringToFront();
            application.InspectorOpened += inspector => new InspectorWindow(inspector, Ribbon, _taskPanes).Show();
        }

        private Button NewItemButton(string text, Outlook.OlItemType type)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => Guard(() => ((Outlook.OutlookItem)_application.CreateItem(type)).Display());
            return button;
        }

        /// <summary>Shows the backstage tabs of the "Microsoft.Outlook.Explorer" ribbon, each with its two columns.</summary>
        public void SetRibbon(IRibbonExtensibility ribbon)
        {
            Ribbon = ribbon;
            var ui = CustomUI("Microsoft.Outlook.Explorer");
            if (ui == null) return;
            var ns = ui.Name.Namespace;
            // Only backstage tabs are shown. Ribbon tabs in the explorer's customUI are ignored,
            // although Office shows them.
            foreach (var tab in ui.Elements(ns + "backstage").Elements(ns + "tab"))
            {
                var columns = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Top };
                columns.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                columns.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                foreach (var column in new[] { "firstColumn", "secondColumn" })
                {
                    var panel = Flow(FlowDirection.TopDown);
                    panel.Dock = DockStyle.Fill;
                    foreach (var group in tab.Elements(ns + column).Elements()) panel.Controls.Add(Build(group));
                    columns.Controls.Add(panel);
                }
                _backstage.Controls.Add(columns);
                _backstage.Controls.Add(new Label { Text = "File  ▸  " + Get(tab, "label"), Font = new Font(Font.FontFamily, 14), AutoSize = true, Dock = DockStyle.Top, Padding = new Padding(6) });
            }
        }
    }

    /// <summary>A mail or appointment window: ribbon tab, task panes docked at the top, fields, Send and Close.</summary>
    internal class InspectorWindow : HostWindow
    {
        private readonly Outlook.Inspector _inspector;
        private readonly Outlook.OutlookItem _item;
        private readonly CustomTaskPaneCollection _taskPanes;
        private readonly Panel _panes = new Panel { Dock = DockStyle.Top, AutoSize = true };
        private readonly TextBox _to = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _subject = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _attached = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
        private readonly TextBox _body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true };
        private bool _closed;

        public InspectorWindow(Outlook.Inspector inspector, IRibbonExtensibility ribbon, CustomTaskPaneCollection taskPanes) : base(inspector)
        {
            _inspector = inspector;
            _item = (Outlook.OutlookItem)inspector.CurrentItem;
            _taskPanes = taskPanes;
            Ribbon = ribbon;
            var mail = _item as Outlook.MailItem;
            var kind = mail != null ? "Message - " : "Appointment - ";
            Text = kind + _item.Subject;

            var fields = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            var send = new Button { Text = "Send", AutoSize = true };
            var close = new Button { Text = "Close", AutoSize = true };
            send.Click += (s, e) => Guard(_item.Send);
            close.Click += (s, e) => Close();
            var actions = Flow(FlowDirection.LeftToRight);
            actions.Controls.AddRange(new Control[] { send, close });
            fields.Controls.Add(actions);
            fields.SetColumnSpan(actions, 2);
            if (mail != null) AddField(fields, "To", _to, mail.To, v => mail.To = v);
            AddField(fields, "Subject", _subject, _item.Subject, v => { _item.Subject = v; Text = kind + v; });
            if (mail != null) AddField(fields, "Attached", _attached, "", v => { });
            ShowItemChanges();
            _body.TextChanged += (s, e) => _item.ShownBody = _body.Text;

            Controls.Add(_body);
            Controls.Add(fields);
            Controls.Add(_panes);
            var ui = CustomUI(mail != null ? "Microsoft.Outlook.Mail.Compose" : "Microsoft.Outlook.Appointment");
            if (ui != null)
            {
                var strip = Flow(FlowDirection.LeftToRight);
                strip.Dock = DockStyle.Top;
                // Groups from every tab are placed side by side in one strip without their tabs,
                // where Office shows each tab separately.
                foreach (var group in ui.Descendants(ui.Name.Namespace + "group")) strip.Controls.Add(Build(group));
                Controls.Add(strip);
            }
            _body.BringToFront();

            Activated += (s, e) => InspectorActivated();
            _taskPanes.Changed += TaskPanesChanged;
            _panes.Resize += (s, e) => LayoutPanes();
            inspector.Closed += InspectorClosed;
            FormClosing += (s, e) =>
            {
                if (_closed) return;
                // The window closes only when the item's Close event is not cancelled.
                e.Cancel = true;
                Guard(() => _item.Close(Outlook.OlInspectorClose.olDiscard));
            };
        }

        private void InspectorActivated()
        {
            _item.Application.Activate(_inspector);
            ShowItemChanges();
        }

        protected override void BeforeCallback() => _item.Application.Activate(_inspector);

        /// <summary>Shows what the add-in may have changed meanwhile: body and attachments.</summary>
        private void ShowItemChanges()
        {
            if (_body.Text != _item.ShownBody) _body.Text = _item.ShownBody;
            if (_item is Outlook.MailItem mail) _attached.Text = string.Join("; ", mail.Attachments.Cast<Outlook.Attachment>().Select(a => a.DisplayName));
        }

        private static void AddField(TableLayoutPanel fields, string label, TextBox box, string value, Action<string> write)
        {
            box.Text = value;
            box.TextChanged += (s, e) => write(box.Text);
            fields.Controls.Add(new Label { Text = label, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            fields.Controls.Add(box);
        }

        private void InspectorClosed(object sender, EventArgs e)
        {
            _closed = true;
            _taskPanes.Changed -= TaskPanesChanged;
            _inspector.Closed -= InspectorClosed;
            BeginInvoke((Action)Close);
        }

        private void TaskPanesChanged(object sender, EventArgs e)
        {
            if (InvokeRequired) BeginInvoke((Action)LayoutPanes);
            else LayoutPanes();
        }

        /// <summary>Shows this inspector's visible panes at the top, each under a title bar with a close box.</summary>
        private void LayoutPanes()
        {
            var panes = _taskPanes.Where(p => p.Window == _inspector && p.Visible).ToList();
            foreach (var frame in _panes.Controls.Cast<Control>().ToList())
                if (!panes.Contains(frame.Tag as CustomTaskPane))
                {
                    frame.Controls.Remove(((CustomTaskPane)frame.Tag).Control);
                    _panes.Controls.Remove(frame);
                }
            foreach (var pane in panes)
            {
                var frame = _panes.Controls.Cast<Control>().FirstOrDefault(f => f.Tag as CustomTaskPane == pane);
                if (frame == null)
                {
                    // Panes are docked at the top of the inspector whatever their DockPosition
                    // says. Office docks a custom task pane on the right by default.
                    frame = new Panel { Tag = pane, Dock = DockStyle.Top, BorderStyle = BorderStyle.FixedSingle };
                    var closeBox = new Button { Text = "×", Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat };
                    closeBox.Click += (s, e) => Guard(() => pane.Visible = false);
                    var title = new Panel { Dock = DockStyle.Top, Height = 24 };
                    title.Controls.Add(new Label { Text = pane.Title, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
                    title.Controls.Add(closeBox);
                    // Added first: docking the control makes it resize the pane, which lays the panes out again.
                    _panes.Controls.Add(frame);
                    pane.Control.Dock = DockStyle.Fill;
                    frame.Controls.Add(pane.Control);
                    frame.Controls.Add(title);
                }
                frame.Height = pane.Height + 26;
                pane.Width = _panes.ClientSize.Width;
            }
        }
    }
}
