using System.Collections.Generic;
using System.Windows.Forms;

namespace jalteRex.UI.Controls
{
    /// <summary>
    /// The list of safely attached files in the task pane, one row per file; its height follows
    /// its rows.
    /// </summary>
    internal class AttachmentPanel : Panel
    {
        private readonly DortaRexAttachmentControl _parentControl;

        public AttachmentPanel(DortaRexAttachmentControl parentControl)
        {
            _parentControl = parentControl;
            Height = 0;
        }

        public List<SafelyAttachedFileControl> SafelyAttachedFiles { get; } = new List<SafelyAttachedFileControl>();

        public void Add(List<string> filepaths)
        {
            foreach (var filepath in filepaths)
            {
                var safelyAttachedFile = new SafelyAttachedFileControl(filepath, this);
                SafelyAttachedFiles.Add(safelyAttachedFile);
                Controls.Add(safelyAttachedFile);
            }

            ArrangeRows();
        }

        /// <summary>
        /// An uploaded file's document is deleted on the server too; while the upload thread runs,
        /// it does that after its current upload.
        /// </summary>
        public void Remove(SafelyAttachedFileControl safelyAttachedFile)
        {
            if (!safelyAttachedFile.CanBeRemovedFromPanel()) return;

            if (safelyAttachedFile.CanBeDeletedOnDortaRex())
            {
                var facade = _parentControl.ParentTaskPane.ParentFacade;
                if (facade.IsUploading)
                    facade.SafelyAttachedFilesToBeDeletedOnDortaRex.Add(safelyAttachedFile);
                else
                    safelyAttachedFile.UploadedDocument.Delete(true);
            }

            SafelyAttachedFiles.Remove(safelyAttachedFile);
            Controls.Remove(safelyAttachedFile);
            ArrangeRows();
        }

        public void Clear()
        {
            SafelyAttachedFiles.Clear();
            Controls.Clear();
            ArrangeRows();
        }

        private void ArrangeRows()
        {
            var top = 0;
            foreach (var safelyAttachedFile in SafelyAttachedFiles)
            {
                safelyAttachedFile.Top = top;
                top += safelyAttachedFile.Height;
            }

            Height = top;
        }
    }
}
