// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.Office.Tools.Outlook): custom task panes, which
// the Outlook stand-in docks into inspector windows, and the base class of an Outlook add-in, which the host starts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane
    {
        private readonly CustomTaskPaneCollection _owner;
        private bool _visible;
        private int _height = 150;

        internal CustomTaskPane(CustomTaskPaneCollection owner, UserControl control, string title, object window)
        {
            _owner = owner;
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }
        public string Title { get; }
        /// <summary>The inspector the pane belongs to.</summary>
        public object Window { get; }
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
        /// <summary>Set by the host to the width it gives the pane.</summary>
        public int Width { get; set; } = 400;

        public int Height
        {
            get => _height;
            set { _height = value; _owner.OnChanged(); }
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
                _owner.OnChanged();
            }
        }

        public event EventHandler VisibleChanged;
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
    {
        private readonly OutlookApplication _application;
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public CustomTaskPaneCollection(OutlookApplication application) => _application = application;

        /// <summary>Raised when a pane is added or removed or changes its visibility or height.</summary>
        public event EventHandler Changed;

        /// <summary>Adds a hidden pane to the active inspector, as VSTO does.</summary>
        public CustomTaskPane Add(UserControl control, string title)
        {
            var pane = new CustomTaskPane(this, control, title, _application.ActiveInspector());
            _panes.Add(pane);
            OnChanged();
            return pane;
        }

        public void Remove(CustomTaskPane customTaskPane)
        {
            _panes.Remove(customTaskPane);
            OnChanged();
        }

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>Base of an add-in's ThisAddIn class.</summary>
    public class OutlookAddInBase
    {
        public OutlookApplication Application { get; private set; }
        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        /// <summary>Called by the host: hands in the application and the task pane collection.</summary>
        public void Initialize(OutlookApplication application, CustomTaskPaneCollection customTaskPanes)
        {
            Application = application;
            CustomTaskPanes = customTaskPanes;
        }

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        public void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
        public IRibbonExtensibility GetRibbonExtensibility() => CreateRibbonExtensibilityObject();
    }
}
