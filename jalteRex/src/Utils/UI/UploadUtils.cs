/*
 * Upload workflow helpers for safely attached files on a CMIS repository: creating the upload
 * folder, renaming it after the mail subject, creating per-document policies and applying watches.
 * Most of these steps run once with the current session. On CmisPermissionDeniedException they
 * treat the session as expired, build a temporary session from Config, reload the affected objects
 * by path and repeat the step once. The retrying methods pass DortaRex exceptions through and wrap
 * anything else in DortaRexGeneralException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using jalteRex.Exceptions;
using DotCMIS.Exceptions;
using jalteRex.Objects;
using DotCMIS.Client;
using jalteRex.UI.Controls;
using jalteRex.DotCMIS;
using jalteRex.Utils.Objects;
using jalteRex.AutoUpdater;
using BranoLix.Proxy;
using jalteRex.RestInterface;
using jalteRex.Resources;

namespace jalteRex.Utils.UI
{
    static class UploadUtils
    {
        #region Fields

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Methods

        public static void RenameFolderUsingSubject(IFolder folderToRename, string subject)
        {
            try
            {
                // The new name is the timestamp plus the cleaned subject from ConfigUtils, cut to
                // the maximum folder-name length.
                folderToRename.Rename(ConfigUtils.GetNameOfItemFolderOfAttachments(subject));
            }
            catch (CmisPermissionDeniedException)
            {
                //Assumes that a session timeout is the main reason for the CmisPermissionDeniedException
                try
                {
                    // An exception thrown inside this catch is not seen by the catch (Exception)
                    // below, so the retry has its own rethrow-or-wrap handling. Its filter passes
                    // any DortaRexExceptionBase, which is broader than the outer check.
                    HandleSessionTimeoutWithRenameFolderUsingSubject(folderToRename, subject);
                }
                catch (Exception rootException)
                {
                    if (rootException is DortaRexExceptionBase)
                    {
                        throw;
                    }

                    throw new DortaRexGeneralException(rootException);
                }
            }
            catch (Exception rootException)
            {
                if (rootException is DortaRexGeneralException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(rootException);
            }

            // This is reached when either the first attempt or the retry succeeds.
            ClassLogger.Info(LogMessages.RenameFolderOnSending);
        }

        public static void CreatePolicy(Dictionary<string, object> policyProperties, List<SafelyAttachedFileControl> safelyAttachedFiles, string folderName, ISession session)
        {
            // These checks run before the try, so the NullReferenceException reaches the caller
            // unwrapped. Session is tested first, so when several arguments are null the session
            // message wins.
            if (policyProperties == null || safelyAttachedFiles == null || session == null)
            {
                if (session == null)
                {
                    ClassLogger.Info("Session is null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                    throw new NullReferenceException("Something went wrong with your Session, please try again");
                }
                if (policyProperties == null)
                {
                    ClassLogger.Info("Policy Properties are null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                    throw new NullReferenceException("Something went wrong, please try again");
                }
                ClassLogger.Info("Safely Attached Files are null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                throw new NullReferenceException("Something went wrong with your attached File, please try again");
            }
            try
            {
                // The session argument is used only on this first attempt; the retry takes a
                // temporary session from Config instead.
                CreatePolicyIfNotExist(policyProperties, safelyAttachedFiles, session);
            }
            catch (CmisPermissionDeniedException)
            {
                //Assumes that a session timeout is the main reason for the CmisPermissionDeniedException
                try
                {
                    // folderName is used to find the documents again under AttachmentPath, so it
                    // must name the folder the files were uploaded to.
                    HandleSessionTimeoutWithCreatePolicy(policyProperties, safelyAttachedFiles, folderName);
                    return;
                }
                catch (Exception rootException)
                {
                    if (rootException is DortaRexExceptionBase)
                    {
                        throw;
                    }

                    throw new DortaRexGeneralException(rootException);
                }
            }
            catch (Exception rootException)
            {
                if(rootException is DortaRexGeneralException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(rootException);
            }
        }

        public static bool GetFirstFile(List<SafelyAttachedFileControl> safelyAttachedFiles, out SafelyAttachedFileControl nextFileToUpload, Constants.UploadStatus fileStatus)
        {
            // Returns the first file in list order with the given status. If none matches, the out
            // value is null and the result is false.
            nextFileToUpload = safelyAttachedFiles.FirstOrDefault(safelyAttachedFile => safelyAttachedFile.Status == fileStatus);

            return nextFileToUpload != null;
        }

        public static IFolder CreateUploadFolder()
        {
            try
            {
                // A fresh GUID keeps the name unique. The UILabels.FolderNameNotSent suffix
                // disappears when RenameFolderUsingSubject replaces the whole name.
                string folderNameOfAttachedFiles = Guid.NewGuid().ToString() + UILabels.FolderNameNotSent;

                return FolderUtils.CreateFolder(Config.Instance.Session, Config.Instance.AttachmentPath, folderNameOfAttachedFiles);
            }
            catch (CmisPermissionDeniedException)
            {
                try
                {
                    //Assumes that a session timeout is the main reason for the CmisPermissionDeniedException
                    ClassLogger.Debug(LogMessages.SessionTimeOut);

                    var session = Config.Instance.CreateTemporarySession();

                    // A new GUID is generated, so the retry does not reuse the name from the first
                    // attempt.
                    string folderNameOfAttachedFiles = Guid.NewGuid().ToString() + UILabels.FolderNameNotSent;

                    return FolderUtils.CreateFolder(session, Config.Instance.AttachmentPath, folderNameOfAttachedFiles);
                }
                catch (Exception rootException)
                {
                    // Credential errors pass through unwrapped alongside general ones; anything
                    // else is wrapped.
                    if (rootException is DortaRexGeneralException || rootException is DortaRexCredentialsException)
                    {
                        throw;
                    }

                    throw new DortaRexGeneralException(rootException);
                }
            }
            catch (Exception rootException)
            {
                if (rootException is DortaRexGeneralException || rootException is DortaRexCredentialsException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(rootException);
            }
        }

        public static void ApplyWatch(List<SafelyAttachedFileControl> safelyAttachedFiles, Config config)
        {
            try
            {
                var userId = "";

                //REST session
                if (config.WithAzureAd)
                {
                    var authenticator = new AzureAdAuthenticator(config.Server.AbsoluteUri);

                    // .Result blocks until the token arrives. A failing task surfaces as
                    // AggregateException, which the catch wraps.
                    var accessToken = authenticator.GetAccessTokenString().Result;

                    // One user id is fetched per call and shared by all files. It is fetched even
                    // when the list is empty.
                    userId = RestInterfaceUtils.GetCurrentUserId(config.Server, accessToken);
                }
                else
                {
                    userId = RestInterfaceUtils.GetCurrentUserId(config.Server, config.Username, config.Password);
                }

                foreach (var safelyAttachedFile in safelyAttachedFiles)
                {
                    // There is no session-timeout retry here. The first failing file stops the
                    // loop, and earlier files stay watched.
                    WatchUtils.ApplyWatch(safelyAttachedFile.UploadedDocument, safelyAttachedFile.Path, userId);
                }
            }
            catch (Exception exc)
            {
                if (exc is DortaRexGeneralException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(exc);
            }
        }
        #endregion

        #region Private Methods

        private static void CreatePolicyIfNotExist(Dictionary<string, object> policyProperties, List<SafelyAttachedFileControl> safelyAttachedFiles, ISession session)
        {
            // These checks also guard the retry path, which calls this method directly rather than
            // through CreatePolicy.
            if (policyProperties == null || safelyAttachedFiles == null || session == null)
            {
                if (session == null)
                {
                    ClassLogger.Info("Session is null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                    throw new NullReferenceException("Something went wrong with your Session, please try again");
                }
                if (policyProperties == null)
                {
                    ClassLogger.Info("Policy Properties are null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                    throw new NullReferenceException("Something went wrong, please try again");
                }
                ClassLogger.Info("Safely Attached Files are null in Utils.Ui.UploadUtils.CreatePolicyIfNotExist");
                throw new NullReferenceException("Something went wrong with your attached File, please try again");
            }
            foreach (var safelyAttachedFile in safelyAttachedFiles)
            {
                // Checking first makes the loop repeatable: after a failure partway through, a
                // rerun skips documents that already have a policy for the configured user.
                if (!DocumentUtils.PolicyExists(session, Config.Instance.Username, safelyAttachedFile.UploadedDocument))
                {
                    DocumentUtils.CreatePolicy(session, Config.Instance.Username, safelyAttachedFile.UploadedDocument, policyProperties);
                    // The file Id is passed as a format argument of the log message.
                    ClassLogger.Info(LogMessages.CreatedPolicy, safelyAttachedFile.Id);
                }
            }
        }

        private static void HandleSessionTimeoutWithCreatePolicy(Dictionary<string, object> policyProperties, List<SafelyAttachedFileControl> safelyAttachedFiles, string folderName)
        {
            ClassLogger.Debug(LogMessages.SessionTimeOut);

            // The objects reloaded below are bound to this new session.
            var session = Config.Instance.CreateTemporarySession();

            foreach (var safelyAttachedFile in safelyAttachedFiles)
            {
                // Each control reloads its document from the folder path. For example,
                // AttachmentPath "/Attachments" and folderName "x" give "/Attachments/x".
                safelyAttachedFile.Reload(Config.Instance.AttachmentPath + "/" + folderName, session);
            }

            ClassLogger.Debug(LogMessages.ReloadDocuments);
            CreatePolicyIfNotExist(policyProperties, safelyAttachedFiles, session);
        }

        /// <summary>
        /// Does the remaining stuff from RenameFolderUsingSubject, s.a. @see RenameFolderUsingSubject.
        /// </summary>
        private static void HandleSessionTimeoutWithRenameFolderUsingSubject(IFolder folderToRename, string subject)
        {
            ClassLogger.Debug(LogMessages.SessionTimeOut);

            var session = Config.Instance.CreateTemporarySession();

            // The folder is looked up again by path, using the name read from the stale object. If
            // the object at that path is not a folder, the cast throws and
            // RenameFolderUsingSubject wraps the error.
            folderToRename = (IFolder)session.GetObjectByPath(Config.Instance.AttachmentPath + "/" + folderToRename.Name, SessionUtils.CreateOperationContext(session));

            ClassLogger.Debug(LogMessages.ReloadFolder);
            // The timestamp in the name is taken now, so it can differ from the one the failed
            // first attempt used.
            folderToRename.Rename(ConfigUtils.GetNameOfItemFolderOfAttachments(subject));
        }
        #endregion
    }
}
