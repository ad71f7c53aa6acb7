/*
 * Gives each attached-file row a right-click menu with an open item and a delete item. Both items
 * share one Click handler, which tells them apart by the Name set from the constants and then
 * calls OpenFile or DeleteFile on the owning control. DeleteItem is public so the owner can enable
 * or disable deletion as the upload state changes.
 */
using System;
using System.Windows.Forms;

namespace jalteRex.UI.Controls
{
    internal class SafelyAttachedFileContextMenuStrip : ContextMenuStrip
    {
        private const string OPEN = "Open";
        private const string DELETE = "Delete";

        private readonly SafelyAttachedFileControl _parentControl;
        private ToolStripMenuItem _openItem;

        public SafelyAttachedFileContextMenuStrip(SafelyAttachedFileControl parent)
        {
            _parentControl = parent;

            // _openItem
            _openItem = new ToolStripMenuItem(Resources.UILabels.Open);
            _openItem.Click += new EventHandler(ToolStripItem_Click);
            _openItem.Name = OPEN;

            // DeleteItem
            DeleteItem = new ToolStripMenuItem(Resources.UILabels.Delete);
            DeleteItem.Click += new EventHandler(ToolStripItem_Click);
            DeleteItem.Name = DELETE;

            // context menu
            Items.Add(_openItem);
            Items.Add(DeleteItem);
        }

        public ToolStripMenuItem DeleteItem { get; set; }

        private void ToolStripItem_Click(object sender, EventArgs e)
        {
            // The match uses Name, not the label text from UILabels, so the displayed wording
            // plays no part. A sender with any other name does nothing.
            switch (((ToolStripItem)sender).Name)
            {
                case OPEN:
                    _parentControl.OpenFile();
                    break;

                case DELETE:
                    _parentControl.DeleteFile();
                    break;
            }
        }
    }
}
