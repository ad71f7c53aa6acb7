/*
 * Manages safely attaching files to one Outlook item that is being composed. The user picks files,
 * which are filtered, listed in a custom task pane and uploaded on a background thread into a
 * per-item folder on the CMIS repository. On send, the code first requires that no upload is
 * running or outstanding and that the protection settings are valid. It then applies a policy,
 * renames the folder after the subject, optionally applies watch, and writes links into the HTML
 * body. When the item is closed without being sent, its upload folder is deleted. The pane's file
 * list is the state shared by the upload thread, the input checks and the send logic, and the pane
 * itself is created lazily on the first attach.
 */
using jalteRex.Constants;
using jalteRex.DotCMIS;
using jalteRex.Exceptions;
using jalteRex.Exceptions.Constants;
using jalteRex.General;
using jalteRex.Objects;
using jalteRex.Resources;
using jalteRex.UI.Controls;
using jalteRex.Utils.UI;
using DotCMIS.Client;
using DotCMIS.Enums;
using DotCMIS.Exceptions;
using dsDotNetUtils.Constants;
using dsDotNetUtils.Utils.General;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MessageType = dsDotNetUtils.Constants.Messages.MessageType;
using Office = Microsoft.Office.Core;

namespace jalteRex.UI.RibbonFunctionality
{
    internal partial class SendableItemFacade
    {
        #region Constants

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// Captured at construction and handed to the task pane. Uploads use their own temporary
        /// session instead.
        /// </summary>
        private readonly ISession _cmisSession;
        private CustomTaskPaneFacade _taskPaneFacade;
        /// <summary>
        /// Created by the first upload and reused by later ones. It stays null until then, which is
        /// why the delete paths check for null.
        /// </summary>
        private IFolder _uploadFolder;
        /// <summary>
        /// Assigned by StartUploadThread, and aborted by CancelUploading while IsUploading is true.
        /// </summary>
        private System.Threading.Thread _uploadThread;

        #endregion

        #region Constructors

        public SendableItemFacade(ThisAddIn parentAddIn, ISendableItem baseSendItem)
        {
            // The session created before the events are wired is discarded by ClearSession. Only
            // the session created afterwards is kept for the task pane.
            Config.Instance.CreateSession(true);
            ParentAddIn = parentAddIn;
            BaseSendItem = baseSendItem;
            SafelyAttachedFilesToBeDeletedOnDortaRex = new List<SafelyAttachedFileControl>();
            IsUploading = false;
            AddEvents();
            Config.Instance.ClearSession();
            Config.Instance.CreateSession(true);
            _cmisSession = Config.Instance.Session;
        }

        #endregion

        #region Properties and Indexers

        public ISendableItem BaseSendItem { get; }

        /// <summary>
        /// Emptied by DeleteMarkedFilesOnDortaRex after each uploaded file, once each listed
        /// document has been deleted from the repository.
        /// </summary>
        public List<SafelyAttachedFileControl> SafelyAttachedFilesToBeDeletedOnDortaRex { get; }

        public bool IsUploading { get; private set; }

        /// <summary>
        /// The first read creates and shows the task pane. Code that must not create a pane
        /// therefore checks _taskPaneFacade instead, as TaskPaneIsInUse and PrepareClosing do.
        /// </summary>
        private CustomTaskPaneFacade TaskPaneFacade => _taskPaneFacade ?? (_taskPaneFacade = new CustomTaskPaneFacade(this, _cmisSession) { TaskPaneClosed = TaskPaneFacade_TaskPaneClosed });

        /// <summary>
        /// Reads the backing field directly, so the pane must already exist. It is only read while
        /// sending, after TaskPaneIsInUse was true.
        /// </summary>
        private FileProtectionSettings CurrentProtectionSettings => _taskPaneFacade.DortaRexAttachmentControl.FileProtectionControl.CreateSettings();

        private List<SafelyAttachedFileControl> SafelyAttachedFiles => TaskPaneFacade.DortaRexAttachmentControl.AttachmentPanel.SafelyAttachedFiles;

        /// <summary>
        /// True only if the pane was created, lists at least one file and is visible. The null
        /// check comes first, so evaluating this never creates the pane.
        /// </summary>
        private bool TaskPaneIsInUse => _taskPaneFacade != null && SafelyAttachedFiles.Count > 0 && TaskPaneFacade.BaseCustomTaskPane.Visible;

        #endregion

        #region public functions

        /// <summary>
        ///     Method executes all operations to add chosen files to a SendItem.
        ///     The affected files will be uploaded to DortaRex and added to
        ///     the TaskPane and the SendItem.
        /// </summary>
        /// <remarks>
        ///     This method equals the entry point for customers to add files to a
        ///     SendItem. Subsequently it calls all other methods that need to be
        ///     executed.
        /// </remarks>
        public void AttachFiles()
        {
            try
            {
                // False when the user is not logged on or cancels the dialog; in that case nothing
                // is shown or uploaded.
                if (TryGetChosenFiles(out var chosenFiles))
                {
                    // Filters the list in place. It can end up empty, for example when the
                    // total-size check clears it, and is still passed to the pane.
                    RemoveInvalidFiles(chosenFiles);
                    TaskPaneFacade.ShowFilesOnTaskPane(chosenFiles);

                    // A running upload loop looks for an outstanding file again after every
                    // upload, so files added now can still be picked up by it.
                    if (!IsUploading) StartUploadThread();
                }
            }
            catch (Exception e)
            {
                // DortaRex exceptions pass through unchanged, and any other exception is wrapped
                // once in DortaRexGeneralException. The same pattern recurs in the methods below.
                switch (e)
                {
                    case DortaRexGeneralException _:
                        throw;
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }
        }

        private void StartUploadThread()
        {
            // Uploads run off the UI thread so Outlook stays responsive; the thread reads the
            // pane's file list while the UI may still add files. IsUploading is set before the
            // thread starts, so a second attach meanwhile starts no second thread.
            IsUploading = true;
            _uploadThread = new System.Threading.Thread(() =>
                                                        {
                                                            UploadFiles();
                                                        });
            _uploadThread.Start();
        }
        #endregion

        #region EventHandlers

        private void SendItem_Close(ref bool cancel)
        {
            // A cancel set earlier leaves the item open, so nothing is torn down.
            if (!cancel)
            {
                // The message is only informative; closing goes on regardless.
                if (!BaseSendItem.IsSent && TaskPaneIsInUse) DortaRexExceptionService.MessageBoxService.Show(MessageType.Information, Messages.CloseMailWithAttachedFiles);
                // Aborting comes before PrepareClosing, which disposes the attachment panel that
                // the upload loop reads its files from.
                CancelUploading();
                PrepareClosing();
                // A sent item keeps its folder because its body refers to the uploaded documents.
                // An unsent item has its folder deleted.
                if (!BaseSendItem.IsSent) PrepareDeleting();
            }
        }

        private void SendItem_Send(ref bool cancel)
        {
            if (!cancel)
                if (TaskPaneIsInUse)
                {
                    // Sending is blocked with a message while an upload runs or any file is still
                    // outstanding.
                    cancel = !IsUploadingFinished(Messages.ItemCanNotBeSent);

                    if (!cancel)
                    {
                         cancel = !TaskPaneFacade.DortaRexAttachmentControl.FileProtectionControl.IsValid();
                    }

                    // The send is cancelled if policy, rename or link writing fails.
                    if (!cancel) cancel = !PrepareSending();
                }
                else
                {
                    // With no files in use on the pane, any folder already created is deleted
                    // before the mail goes out. A hidden pane counts as not in use even if files
                    // are still listed.
                    DeleteUploadFolder();
                }

            // Set from the final cancel value. SendItem_Close reads it to choose between keeping
            // and deleting the folder.
            BaseSendItem.IsSent = !cancel;
        }
        #endregion

        #region private functions

        private bool PrepareSending()
        {
            var isPrepared = true;

            FileProtectionSettings currentProtectionSettings;
            List<IDocument> uploadedDocumentsOnDortaRex;
            try
            {
                currentProtectionSettings = CurrentProtectionSettings;
                // The same list of uploaded documents feeds the links added to the body.
                uploadedDocumentsOnDortaRex = SafelyAttachedFiles.Select(safelyAttachedFile => safelyAttachedFile.UploadedDocument).ToList();

                FinishUploadProcess(currentProtectionSettings);

                // The links carry the expiry date and password flag from the settings, and the
                // body is rewritten using the item's current formatting.
                BaseSendItem.HtmlBody = RibbonUtils.AddHtmlFilepaths(uploadedDocumentsOnDortaRex, currentProtectionSettings.ValidUntilDate, BaseSendItem.HtmlBody, BaseSendItem.Formatting, currentProtectionSettings.UsePassword);
            }
            catch (Exception e)
            {
                // Any failure, including one from policy or rename, is logged at trace level and
                // turns into a cancelled send instead of propagating.
                isPrepared = false;
                ClassLogger.Trace(String.Format(LogMessages.CancelledSendItem, e));
            }

            return isPrepared;
        }

        private void FinishUploadProcess(FileProtectionSettings currentProtectionSettings)
        {
            try
            {
                ExecuteFinishing(currentProtectionSettings);
            }
            catch (Exception e)
            {
                switch (e)
                {
                    case DortaRexGeneralException _:
                        throw;
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }
        }

        private void ExecuteFinishing(FileProtectionSettings currentProtectionSettings)
        {
            var subject = BaseSendItem.Subject;
            var dortaRexAttachmentControl = TaskPaneFacade.DortaRexAttachmentControl;

            // The policy receives _uploadFolder.Name before RenameFolderUsingSubject runs, so it
            // gets the name the folder had before renaming. Watch comes last and is optional.
            CreatePolicy(currentProtectionSettings, _cmisSession);
            RenameFolderUsingSubject(subject);
            if (ShouldApplyWatch(dortaRexAttachmentControl)) UploadUtils.ApplyWatch(SafelyAttachedFiles, Config.Instance);
        }

        private void CreatePolicy(FileProtectionSettings currentProtectionSettings, ISession cmisSession)
        {
            UploadUtils.CreatePolicy(currentProtectionSettings.GetPropertiesForPolicy(), SafelyAttachedFiles, _uploadFolder.Name, cmisSession);
        }

        private void RenameFolderUsingSubject(string subject)
        {
            UploadUtils.RenameFolderUsingSubject(_uploadFolder, subject);
        }

        private static bool ShouldApplyWatch(DortaRexAttachmentControl dortaRexAttachmentControl)
        {
            // Watch applies only when the plugin is installed and the user also enabled it on the
            // pane.
            return dortaRexAttachmentControl.IsWatchPluginInstalled && dortaRexAttachmentControl.OptionControl.UseWatch;
        }

        private void DeleteUploadFolder()
        {
            try
            {
                // Skipped if no folder was created. The arguments are DotCMIS allVersions, unfile
                // mode and continueOnFailure.
                _uploadFolder?.DeleteTree(true, UnfileObject.Delete, true);
            }
            catch (Exception e)
            {
                throw new DortaRexGeneralException(e);
            }
        }

        private bool IsUploadingFinished(string message)
        {
            var isFinished = true;
            // For example, with IsUploading false but one file left Outstanding after a failed
            // upload, the result is false and the message is shown.
            if (IsUploading || SafelyAttachedFiles.Count(safelyAttachedFile => safelyAttachedFile.Status == UploadStatus.Outstanding) > 0)
            {
                isFinished = false;
                DortaRexExceptionService.MessageBoxService.Show(MessageType.Information, message);
            }

            return isFinished;
        }

        private bool TryGetChosenFiles(out List<string> chosenFiles)
        {
            bool canContinue;

            try
            {
                var fileDialog = new OpenFileDialog
                                 {
                                     Multiselect = true
                                 };

                // Assigned before the logon check so that the out parameter is set on every normal
                // return.
                chosenFiles = new List<string>();

                canContinue = Config.Instance.IsLoggedOn();

                if (!canContinue)
                {
                    DortaRexExceptionService.MessageBoxService.Show(MessageType.Warning, Messages.Login);
                }
                
                // When the user is not logged on, the && short-circuits and the dialog is never
                // opened.
                canContinue = canContinue && fileDialog.ShowDialog() == DialogResult.OK;

                if (canContinue)
                    chosenFiles.AddRange(fileDialog.FileNames);
                fileDialog.Dispose();
            }
            catch (Exception e)
            {
                switch (e)
                {
                    case DortaRexGeneralException _:
                        throw;
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }

            return canContinue;
        }
        #endregion

        #region Checking inputs

        private void RemoveInvalidFiles(List<string> chosenFiles)
        {
            // Each check removes its offending files and throws an exception naming them; catching
            // it lets the next check run on the reduced list.
            try { RemoveFilesTooBig(chosenFiles); }
            catch (DortaRexFilesTooBigException) {}
            try { RemoveFilesInvalidNamed(chosenFiles); }
            catch (DortaRexInvalidCharacterException) {}
            try { RemoveFilesDouble(chosenFiles); }
            catch (DortaRexDoubleFileNameException) {}
            try { CheckTotalSize(chosenFiles); }
            catch (DortaRexFilesTotalTooBigException)
            {
                // The total check removes nothing itself, so exceeding the limit drops the whole
                // selection.
                chosenFiles.Clear();
            }
        }

        private static void RemoveFilesTooBig(List<string> chosenFiles)
        {
            // Each single file may be at most 10 GB.
            var invalidFiles = chosenFiles.Where(chosenFile => !FileUtils.IsFileSizeValid(chosenFile, FileUtils.ToBytes(FileUnit.GB, DortaRexAgreements.MAX_GB_SIZE_TO_SEND))).ToList();

            // ToList above collected the offenders first, because removing from chosenFiles while
            // the Where query still enumerates it would throw.
            foreach (var invalidFile in invalidFiles) chosenFiles.Remove(invalidFile);

            if (invalidFiles.Count > 0) throw new DortaRexFilesTooBigException(invalidFiles);
        }

        private static void RemoveFilesInvalidNamed(List<string> chosenFiles)
        {
            // Only the file name part is tested, so characters in folder names do not count.
            var invalidFiles = chosenFiles.Where(chosenFile => FileNameContainsInvalidChars(Path.GetFileName(chosenFile))).ToList();

            foreach (var invalidFile in invalidFiles) chosenFiles.Remove(invalidFile);

            if (invalidFiles.Count > 0) throw new DortaRexInvalidCharacterException(invalidFiles);
        }

        private static bool FileNameContainsInvalidChars(string fileName)
        {
            var containsInvalidChars = false;

            // True if any listed character occurs anywhere in the name. The loop continues after a
            // hit, but the result cannot change.
            foreach (var invalidCharacter in DortaRexAgreements.InvalidCharactersForCMIS)
                if (fileName.Contains(invalidCharacter))
                    containsInvalidChars = true;

            return containsInvalidChars;
        }

        /// <summary>
        ///     Method to prevent uploading files with the same name to the same target directory on
        ///     DortaRex due to merge could result in indeterminable cases
        /// </summary>
        /// <param name="chosenFiles">files, that the user chose to upload to DortaRex</param>
        private void RemoveFilesDouble(List<string> chosenFiles)
        {
            var invalidFiles = new List<string>();
            // Names are compared only while the pane is in use. A hidden pane's leftover list is
            // ignored, just as ShowFilesOnTaskPane clears a hidden pane before adding files.
            if (TaskPaneIsInUse)
            {
                foreach (var chosenFile in chosenFiles)
                {
                    var fileNameChosen = Path.GetFileName(chosenFile);
                    // Compares file names only, case-sensitively. For example, C:\a\report.pdf
                    // clashes with an attached D:\b\report.pdf, but Report.pdf does not. A chosen
                    // file is added once for each matching attached file.
                    invalidFiles.AddRange(SafelyAttachedFiles
                                         .Select(safelyAttachedFile => Path.GetFileName(safelyAttachedFile.Path))
                                         .Where(fileNameAttached => fileNameChosen != null && fileNameChosen.Equals(fileNameAttached))
                                         .Select(fileNameAttached => chosenFile));
                }

                foreach (var fileToRemove in invalidFiles)
                    chosenFiles.Remove(fileToRemove);

                if (invalidFiles.Count > 0)
                    throw new DortaRexDoubleFileNameException(invalidFiles);
            }
        }

        private void CheckTotalSize(List<string> chosenFiles)
        {
            var allFiles = new List<string>();
            if (TaskPaneIsInUse)
                allFiles.AddRange(SafelyAttachedFiles.Select(file => file.Path).ToList());

            allFiles.AddRange(chosenFiles);

            // Counts files already attached plus the new ones against 20 GB, for example three
            // attached 6 GB files and a new 3 GB file make 21 GB and reject the whole selection.
            if (FileUtils.IsMaximumSizeOfFilesReached(allFiles, FileUtils.ToBytes(FileUnit.GB, DortaRexAgreements.MAX_GB_SIZE_TO_SEND_TOTAL)))
                throw new DortaRexFilesTotalTooBigException();
        }
        #endregion


        #region Closing

        private void PrepareClosing()
        {
            try
            {
                RemoveEvents();
                AttachmentRibbonFunctionality.RemoveInspected(this);
                // The pane is removed only if it was created. Going through TaskPaneFacade
                // otherwise would create and show a new pane just to remove it.
                if (_taskPaneFacade != null)
                    TaskPaneFacade.RemoveCustomTaskPane();
            }
            catch (Exception e)
            {
                switch (e)
                {
                    case DortaRexGeneralException _:
                        throw;
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }
        }

        private void PrepareDeleting()
        {
            try
            {
                _uploadFolder?.DeleteTree(true, UnfileObject.Delete, true);
            }
            catch (Exception e)
            {
                switch (e)
                {
                    case CmisPermissionDeniedException _:
                    {
                        if(_uploadFolder != null)
                        {
                            // On permission denied, the folder is looked up by path in a fresh
                            // temporary session and deleted there; a lookup result of null is
                            // skipped. Without a folder, the error is wrapped and rethrown.
                            var session = Config.Instance.CreateTemporarySession();
                            var folderToDelete = FolderUtils.GetFolder(session, _uploadFolder?.Path);
                            folderToDelete?.DeleteTree(true, UnfileObject.Delete, true);
                            break;
                        }
                        throw new DortaRexGeneralException(e);
                        
                    }
                        
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }
        }
        #endregion

        #region Upload

        private void UploadFiles()
        {
            try
            {
                // Uploads run on a temporary session of their own, not on _cmisSession.
                var uploadSession = Config.Instance.CreateTemporarySession();

                // The finally block clears this flag on every exit, including an abort, so a later
                // AttachFiles starts a new thread for files that are still outstanding.
                IsUploading = true;

                if (_uploadFolder == null)
                    _uploadFolder = UploadUtils.CreateUploadFolder();
                // The condition is re-evaluated after every file, so files added to the pane while
                // this runs are uploaded by the same thread. The loop ends when no file is
                // Outstanding.
                while (UploadUtils.GetFirstFile(SafelyAttachedFiles, out var safelyAttachedFileControl, UploadStatus.Outstanding))
                {
                    // Status goes from Outstanding to Uploading to Uploaded. StopUploadingFile
                    // finds the Uploading file in order to reset it.
                    safelyAttachedFileControl.SetUploading();
                    safelyAttachedFileControl.SetUploaded(DocumentUtils.UploadFile(uploadSession, _uploadFolder, safelyAttachedFileControl.Path));

                    // Pending remote deletions run after each uploaded file, on this thread, so
                    // they happen only while an upload is running.
                    DeleteMarkedFilesOnDortaRex();
                }
            }
            catch (CmisPermissionDeniedException)
            {
                // A permission error is treated as an expired session: the session is renewed and
                // the user is told, and the remaining files stay outstanding. A failed renewal has
                // shown its message already; this thread has no caller to take it.
                try { ShowSessionTimeout(); }
                catch (DortaRexGeneralException) { }
            }
            catch (Exception e)
            {
                // A cancelled upload (its thread aborted as the item or the pane closes) leaves all
                // as it is. Otherwise the file being uploaded goes back to outstanding so that it
                // blocks sending; an error that no DortaRex exception has shown yet is shown and
                // logged here.
                if (System.Threading.Thread.CurrentThread.ThreadState.HasFlag(System.Threading.ThreadState.AbortRequested)) return;
                if (!(e is DortaRexExceptionBase)) _ = new DortaRexGeneralException(e);
                StopUploadingFile();
            }
            finally
            {
                IsUploading = false;
            }
        }

        private void ShowSessionTimeout()
        {
            try
            {
                // Replaces the shared session. _cmisSession keeps the reference taken in the
                // constructor.
                Config.Instance.ClearSession();
                Config.Instance.CreateSession(true);
                ClassLogger.Debug(LogMessages.SessionTimeOut);
                DortaRexExceptionService.MessageBoxService.Show(MessageType.Warning, Messages.SessionTimeout);
            }
            catch (Exception e)
            {
                switch (e)
                {
                    case DortaRexGeneralException _:
                        throw;
                    default:
                        throw new DortaRexGeneralException(e);
                }
            }
        }

        private void DeleteMarkedFilesOnDortaRex()
        {
            foreach (var file in SafelyAttachedFilesToBeDeletedOnDortaRex)
                file.UploadedDocument.Delete(true);
            SafelyAttachedFilesToBeDeletedOnDortaRex.Clear();
        }

        private void CancelUploading()
        {
            // IsUploading is only true after StartUploadThread has run on this same thread, which
            // also assigns _uploadThread.
            if (IsUploading)
                _uploadThread.Abort();
        }

        private void StopUploadingFile()
        {
            // Only the first Uploading file is reset; the upload loop marks one file Uploading at
            // a time.
            if (UploadUtils.GetFirstFile(SafelyAttachedFiles, out var safelyAttachedFileControl, UploadStatus.Uploading)) safelyAttachedFileControl.SetOutstanding();
        }
        #endregion
    }

    #region CustomTaskPane

    /// <summary>
    ///     Class to handle all handling of the CustomTaskPane.
    /// </summary>
    internal class CustomTaskPaneFacade
    {
        #region Constants

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Delegates 

        /// <summary>
        /// Invoked when the pane becomes hidden. SendableItemFacade sets it when creating this
        /// facade, and it is called without a null check.
        /// </summary>
        public Action TaskPaneClosed;
        #endregion

        #region Fields

        /// <summary>
        /// Gives access to the add-in's task pane collection through ParentAddIn.
        /// </summary>
        public readonly SendableItemFacade ParentFacade;
        private readonly ISession _cmisSession;

        #endregion

        #region Constructors

        public CustomTaskPaneFacade(SendableItemFacade parentFacade, ISession cmisSession)
        {
            ParentFacade = parentFacade;
            _cmisSession = cmisSession;
            CreateCustomTaskPane();
        }

        #endregion
        #region Properies

        public Microsoft.Office.Tools.CustomTaskPane BaseCustomTaskPane { get; private set; }

        /// <summary>
        /// The setter is private and CreateCustomTaskPane is its only assignment, which always
        /// gives the pane a DortaRexAttachmentControl.
        /// </summary>
        public DortaRexAttachmentControl DortaRexAttachmentControl => BaseCustomTaskPane.Control as DortaRexAttachmentControl;

        #endregion

        #region public functions

        /// <summary>
        ///     Method to close the CustomTaskPane.
        /// </summary>
        public void RemoveCustomTaskPane()
        {
            // The panel is disposed before the pane is taken out of the add-in's collection.
            DortaRexAttachmentControl.AttachmentPanel.Dispose();
            ParentFacade.ParentAddIn.CustomTaskPanes.Remove(BaseCustomTaskPane);

            ClassLogger.Info(LogMessages.RemovedBaseCustomTaskPane);
        }

        /// <summary>
        ///     Method to show the chosen files in the CustomTaskPane
        /// </summary>
        /// <param name="chosenFiles">chosen files by the customer in the dialog</param>
        public void ShowFilesOnTaskPane(List<string> chosenFiles)
        {
            // A pane the user hid is emptied before being shown again, so files listed earlier do
            // not return with the new selection.
            if (!BaseCustomTaskPane.Visible)
            {
                DortaRexAttachmentControl.AttachmentPanel.Clear();
                BaseCustomTaskPane.Visible = true;
            }

            // The panel width is synced to the pane width on every call.
            DortaRexAttachmentControl.AttachmentPanel.Width = BaseCustomTaskPane.Width;
            DortaRexAttachmentControl.AttachmentPanel.Add(chosenFiles);
        }
        #endregion

        #region private functions

        private void CreateCustomTaskPane()
        {
            ClassLogger.Trace(LogMessages.MethodCreateBaseCustomTaskPane);
            // The control gets this facade and the session. The pane is docked at the top and
            // shown at once, so constructing the facade is enough to display it.
            BaseCustomTaskPane = ParentFacade.ParentAddIn.CustomTaskPanes.Add(new DortaRexAttachmentControl(this, _cmisSession), UILabels.SafelyAttached);
            BaseCustomTaskPane.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionTop;
            BaseCustomTaskPane.Visible = true;
            // Attached after Visible is set to true, so that first show does not reach the
            // handler.
            BaseCustomTaskPane.VisibleChanged += BaseCustomTaskPane_VisibleChanged;
        }
        #endregion

        #region EventHandlers

        private void BaseCustomTaskPane_VisibleChanged(object sender, EventArgs e)
        {
            // if partner closes TaskPane itself 
            if (!BaseCustomTaskPane.Visible)
                TaskPaneClosed();
        }
        #endregion
    }

    #endregion
}
