/*
 * Shows one attached file as a row of four controls laid out left to right: file icon, link label
 * with the display name, upload-state icon and a spacer label. Callers move the row through
 * Outstanding, Uploading and Uploaded with SetOutstanding, SetUploading and SetUploaded. Uploading
 * starts a background thread that cycles the state icon and disables deletion, and the other two
 * states stop that thread. The context menu and a double-click route to OpenFile, which starts the
 * stored path, or to DeleteFile, which hands the row to the owning AttachmentPanel. Reload fetches
 * the uploaded document again by path through a CMIS session.
 */
using jalteRex.Constants;
using jalteRex.DotCMIS;
using jalteRex.Exceptions;
using jalteRex.Resources;
using jalteRex.Utils.Objects;
using DotCMIS.Client;
using NLog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using dsDotNetUtils.Utils.Image;

namespace jalteRex.UI.Controls
{
    internal class SafelyAttachedFileControl : Panel
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Delay per animation frame. With four frames, one full cycle takes 2000 ms.
        /// </summary>
        private const int MILLISECONDS_CHANGE_UPLOADING_ICON = 500;
        private const string SPACE = " ";

        private readonly AttachmentPanel _parentPanel;

        private PictureBox _fileIcon;
        private PictureBox _fileUploadStateIcon;
        private Label _separatorLabel;
        private SafelyAttachedFileContextMenuStrip _menuStrip;
        private Thread _animateUploadingIconThread;

        private readonly Color _colorFocus = Color.FromArgb(136, 195, 255);
        private readonly Color _colorNoFocus = Color.White;
        private readonly Color _colorLink = Color.Black;

        /// <summary>
        /// Generated once per instance, so two rows for the same file path still get distinct Id
        /// values.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public SafelyAttachedFileControl(string filepath, AttachmentPanel parent)
        {
            _parentPanel = parent;

            // The order matters because each step reads widths from controls built before it: the
            // label starts at the icon's width, and the state icon and spacer start after both.
            // The menu needs this instance.
            InitializeFileIcon(filepath);
            InitializeFileLinkLabel(filepath);
            InitializeFileUploadStateIcon();
            InitializeSeparatorLabel();
            CreateContextMenu();
            Controls.Add(_fileIcon);
            Controls.Add(FileLinkLabel);
            Controls.Add(_fileUploadStateIcon);
            Controls.Add(_separatorLabel);

            AutoSize = true;
            // A width of 0 means no limit, so AutoSize can widen the row but not make it taller
            // than the icon. If the icon failed to load its height is 0, which leaves the height
            // unlimited too.
            MaximumSize = new Size(0, _fileIcon.Height);
            // Focus that reaches the panel is passed on to the link label, whose focus handlers
            // color the whole row.
            GotFocus += new System.EventHandler(SafelyAttachedFileControl_GotFocus);

            // create file entry
            Path = filepath;
            Status = UploadStatus.Outstanding;

            // logging
            ClassLogger.Info(LogMessages.SafelyAttachedFileCreated, Id);
        }

        public LinkLabel FileLinkLabel { get; private set; }

        /// <summary>
        /// Each file entriy has an unique ID for internal usage.
        /// </summary>
        public string Id => _id.ToString();

        /// <summary>
        /// File path
        /// </summary>
        public string Path { get; }

        public UploadStatus Status { get; private set; }

        /// <summary>
        /// If the upload was successful, this property contains the uploaded document.
        /// Only needed for update.
        /// </summary>
        public IDocument UploadedDocument { get; private set; }

        /// <summary>
        /// Requires an earlier SetUploading, because that is where the animation thread stopped
        /// here is created.
        /// </summary>
        public void SetOutstanding()
        {
            Status = UploadStatus.Outstanding;
            _menuStrip.DeleteItem.Enabled = true;
            _animateUploadingIconThread.Abort();
            // Join waits until the aborted thread has ended, so it cannot put a frame back after
            // the image is cleared on the next line.
            _animateUploadingIconThread.Join();
            _fileUploadStateIcon.Image = null;

            // logging
            ClassLogger.Info(LogMessages.SafelyAttachedFileOutstanding, Id);
        }

        public void SetUploading()
        {
            Status = UploadStatus.Uploading;
            // Deletion stays blocked while uploading, matching CanBeRemovedFromPanel.
            _menuStrip.DeleteItem.Enabled = false;
            // A new thread per upload; it loops forever and stops only through Abort in
            // SetOutstanding, SetUploaded or Dispose. In the background, it never keeps the
            // program running.
            _animateUploadingIconThread = new Thread(new ThreadStart(AnimateUploadingIcon)) { IsBackground = true };
            _animateUploadingIconThread.Start();

            // logging
            ClassLogger.Info(LogMessages.SafelyAttachedFileUploading, Id);
        }

        public void SetUploaded(IDocument uploadedDocument)
        {
            Status = UploadStatus.Uploaded;
            UploadedDocument = uploadedDocument;
            _menuStrip.DeleteItem.Enabled = true;
            _animateUploadingIconThread.Abort();
            _animateUploadingIconThread.Join();
            _fileUploadStateIcon.Image = FileResources.IconUploaded;

            // logging
            ClassLogger.Info(LogMessages.SafelyAttachedFileUploaded, Id);
        }

        /// <summary>
        /// Only a row mid-upload is kept in place. Outstanding and Uploaded rows may be removed.
        /// </summary>
        public bool CanBeRemovedFromPanel()
        {
            return Status != UploadStatus.Uploading;
        }

        /// <summary>
        /// Only Uploaded rows, the only state that sets UploadedDocument, qualify.
        /// </summary>
        public bool CanBeDeletedOnDortaRex()
        {
            return Status == UploadStatus.Uploaded;
        }

        public void Reload(string folderPath, ISession cmisSession)
        {
            try
            {
                // The server path is folderPath, a slash and the local file name. For example,
                // folder /A/B with path C:\x\report.pdf gives /A/B/report.pdf. If the object found
                // is not a document, the cast throws and is wrapped below.
                UploadedDocument = (IDocument)cmisSession.GetObjectByPath(folderPath + "/" + System.IO.Path.GetFileName(Path), SessionUtils.CreateOperationContext(cmisSession));
            }
            catch (Exception e)
            {
                // A DortaRexGeneralException passes through unchanged and any other exception is
                // wrapped once, so callers handle a single type.
                if (e is DortaRexGeneralException)
                {
                    throw;
                }
                throw new DortaRexGeneralException(e);
            }
        }

        /// <summary>
        /// A row removed while its file uploads, e.g. when the item closes, ends its animation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _animateUploadingIconThread?.Abort();
            base.Dispose(disposing);
        }

        #region Events

        private void LinkLabel_DoubleClick(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void LinkLabel_GotFocus(object sender, EventArgs e)
        {
            BackColor = _colorFocus;
        }

        private void LinkLabel_LostFocus(object sender, EventArgs e)
        {
            BackColor = _colorNoFocus;
        }

        private void LinkLabel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Keys pressed on the label are forwarded as the panel's own PreviewKeyDown, so
            // handlers attached to the row see them.
            OnPreviewKeyDown(e);
        }

        private void SafelyAttachedFileControl_GotFocus(object sender, EventArgs e)
        {
            FileLinkLabel.Focus();
        }

        #endregion
        #region Helper methods

        internal void OpenFile()
        {
            try
            {
                // The single link added in InitializeFileLinkLabel carries the full path. Without
                // it, nothing is opened.
                if (FileLinkLabel.Links.Count > 0 && FileLinkLabel.Links[0].LinkData != null)
                {
                    // Process.Start with a file path opens the file in the program associated with
                    // its type. Any failure there is wrapped in DortaRexGeneralException.
                    Process.Start(FileLinkLabel.Links[0].LinkData?.ToString());
                }
            }
            catch (Exception e)
            {
                throw new DortaRexGeneralException(e);
            }
        }

        internal void DeleteFile()
        {
            // Removing the row is left to the owning panel.
            _parentPanel.Remove(this);
        }

        private void InitializeFileIcon(string filepath)
        {
            try
            {
                // If the icon can't be loaded, an empty 0×0 picture box keeps the layout working,
                // and the label then starts at the left edge.
                var fileIconBitmap = FileIcon.GetSmallIcon(filepath).ToBitmap();
                _fileIcon = new PictureBox { Image = fileIconBitmap, Size = fileIconBitmap.Size, Top = 0 };
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, LogMessages.IconCouldNotBeLoaded);
                _fileIcon = new PictureBox { Size = new Size(0, 0), Top = 0 };
            }
        }

        private void InitializeFileLinkLabel(string filepath)
        {
            FileLinkLabel = new LinkLabel
            {
                Text = ConfigUtils.GetDisplayNameOfAttachedFile(filepath, false),
                LinkColor = _colorLink,
                ActiveLinkColor = _colorLink,
                VisitedLinkColor = _colorLink,
                TextAlign = ContentAlignment.MiddleLeft,
                Left = _fileIcon.Width,
                AutoSize = true
            };
            // The link covers filepath.Length characters, while the label shows the display name.
            // LinkData holds the full path, which OpenFile and the tooltip read.
            FileLinkLabel.Links.Add(new LinkLabel.Link(0, filepath.Length, filepath));
            FileLinkLabel.DoubleClick += new EventHandler(LinkLabel_DoubleClick);
            FileLinkLabel.GotFocus += new EventHandler(LinkLabel_GotFocus);
            FileLinkLabel.LostFocus += new EventHandler(LinkLabel_LostFocus);
            FileLinkLabel.PreviewKeyDown += new PreviewKeyDownEventHandler(LinkLabel_PreviewKeyDown);
            new ToolTip().SetToolTip(FileLinkLabel, FileLinkLabel.Links[0].LinkData?.ToString());
        }

        private void InitializeFileUploadStateIcon()
        {
            // Placed one pixel past the label's preferred width and sized like the uploaded icon.
            _fileUploadStateIcon = new PictureBox { Left = _fileIcon.Width + FileLinkLabel.PreferredWidth + 1, Size = FileResources.IconUploaded.Size };
        }

        private void InitializeSeparatorLabel()
        {
            // The spacer follows the state icon without the extra pixel. For example, with icon
            // 16, label 100 and state icon 16, the state icon sits at x=117 and the spacer at
            // x=132.
            _separatorLabel = new Label { Text = SPACE, TextAlign = ContentAlignment.BottomLeft, Left = _fileIcon.Width + FileLinkLabel.PreferredWidth + _fileUploadStateIcon.Width, AutoSize = true };
        }

        private void CreateContextMenu()
        {
            _menuStrip = new SafelyAttachedFileContextMenuStrip(this);
            ContextMenuStrip = _menuStrip;
        }

        private void AnimateUploadingIcon()
        {
            while (true)
            {
                // Shows frames 1 to 4 in order, then starts again, replacing the image every 500
                // ms.
                var icons = new List<Bitmap>
                {
                    FileResources.IconUploading1,
                    FileResources.IconUploading2,
                    FileResources.IconUploading3,
                    FileResources.IconUploading4
                };
                foreach (var icon in icons)
                {
                    _fileUploadStateIcon.Image = icon;
                    Thread.Sleep(MILLISECONDS_CHANGE_UPLOADING_ICON);
                }
            }
        }

        #endregion
    }
}
