/*
 * Uploads local files into a CMIS folder and attaches per-user public policies to uploaded
 * documents. UploadFile gets its properties and content stream from PropertyCreationUtils, picks a
 * versioning state from the repository's document type, and wraps failures in
 * DortaRexGeneralException, except proxy errors, where it reads the document back by path.
 * CreatePolicy stores a policy named after the document id under /policies/{username}, the same
 * path PolicyExists looks up. A caller that checks PolicyExists first can therefore reuse an
 * existing policy instead of creating another.
 */
using jalteRex.Exceptions;
using jalteRex.Exceptions.Constants;
using jalteRex.Exceptions.Utils;
using jalteRex.Resources;
using DotCMIS.Client;
using DotCMIS.Enums;
using DotCMIS.Exceptions;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace jalteRex.DotCMIS
{
    public class DocumentUtils
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Separator placed between the upload folder's path and the file name when the document is
        /// looked up by path.
        /// </summary>
        private const string SLASH = "/";

        /// <summary>
        /// Starts from the public-policy name and type, with the document id as the name, and adds
        /// the caller's entries. Dictionary.Add throws ArgumentException if the caller repeats one
        /// of those two keys.
        /// </summary>
        private static Dictionary<string, object> CreateFullPolicyProperties(Dictionary<string, object> policyProperties,
            string documentId)
        {
            var fullPolicyProperties = PropertyCreationUtils.GetPropertiesToCreatePublicPolicy(documentId);

            policyProperties.ToList()
                .ForEach(keyValuePair => fullPolicyProperties.Add(keyValuePair.Key, keyValuePair.Value));

            return fullPolicyProperties;
        }

        /// <summary>
        /// Uploads one file into the folder and returns the created document. The finally block
        /// disposes the content stream on every path: success, recovery or failure.
        /// </summary>
        public static IDocument UploadFile(ISession session, IFolder uploadFolder, string filepath)
        {
            IDocument createdDocument;
            var contentStream = PropertyCreationUtils.GetContentStream(filepath);
            var documentProperties = PropertyCreationUtils.GetPropertiesToCreateDocument(filepath);

            try
            {
                // Major is requested only when the repository's base document type reports itself
                // versionable; otherwise None is used.
                var versioningState = VersioningState.None;
                if (isVersionable(session) == true)
                {
                    versioningState = VersioningState.Major;
                }

                ClassLogger.Info("Starting upload {0} {1}", Path.GetExtension(filepath),
                    dsDotNetUtils.Utils.General.FileUtils.GetSizeReadable(filepath));
                createdDocument = uploadFolder.CreateDocument(documentProperties, contentStream, versioningState);
                ClassLogger.Info("Finished upload {0} {1}", Path.GetExtension(filepath),
                    dsDotNetUtils.Utils.General.FileUtils.GetSizeReadable(filepath));
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Failed uploading file {0} {1}", Path.GetExtension(filepath),
                    dsDotNetUtils.Utils.General.FileUtils.GetSizeReadable(filepath));
                // An exception already of the project's general type is rethrown as is, so it is
                // not wrapped twice.
                if (ex is DortaRexGeneralException)
                {
                    throw;
                }

                // GetDortaRexError derives ProxyError from a CmisRuntimeException's message; every
                // other error is wrapped.
                if (ex.GetDortaRexError() == DortaRexError.ProxyError)
                {
                    // Sometimes in this case ( we assume ) the upload works but the document is not returned by DotCMIS
                    // To be safe we just fetch the newest version of that Document from the server and return it to be used later on
                    ClassLogger.Info(LogMessages.ProxyErrorWithUpload, Path.GetExtension(filepath),
                        dsDotNetUtils.Utils.General.FileUtils.GetSizeReadable(filepath));
                    // The path is the folder path, a slash and the bare file name, e.g. folder
                    // /a/b and file C:\in\r.pdf give /a/b/r.pdf. A failure of this lookup or of
                    // the cast propagates out of the catch block unwrapped.
                    createdDocument = (IDocument)session.GetObjectByPath(uploadFolder.Path + SLASH + Path.GetFileName(filepath));
                }
                else
                {
                    throw new DortaRexGeneralException(ex);
                }
            }
            finally
            {
                // Disposing the CryptoStream wrapper also closes the underlying file stream opened
                // by GetContentStream.
                contentStream.Stream.Dispose();
            }

            ClassLogger.Info(LogMessages.CreateDocument, Path.GetExtension(filepath),
                dsDotNetUtils.Utils.General.FileUtils.GetSizeReadable(filepath));
            return createdDocument;
        }

        /// <summary>
        /// Reads the repository's definition of the base document type; the nullable IsVersionable
        /// is compared to true, so an unset value counts as not versionable.
        /// </summary>
        private static bool isVersionable(ISession session)
        {
            var documentType = session.GetTypeDefinition(BaseTypeId.CmisDocument.GetCmisValue()) as IDocumentType;
            return documentType.IsVersionable == true;
        }

        /// <summary>
        /// Maps each document name to the download URI with the id appended directly and no
        /// separator added; a URI ending in a slash and id 42 give that URI followed by 42.
        /// ToDictionary throws ArgumentException when two documents share a name.
        /// </summary>
        public static Dictionary<string, string> GetUploadedFilenames2Link(string dortaRexDownloadUri,
            List<IDocument> uploadedDocuments)
        {
            return uploadedDocuments.ToDictionary(uploadedDocument => uploadedDocument.Name,
                uploadedDocument => dortaRexDownloadUri + uploadedDocument.Id);
        }

        /// <summary>
        /// Looks for the user's policy for this document at /policies/{username}/{document id}.
        /// When it is found, it is also applied to the document and true is returned. When the
        /// repository reports it not found, false is returned, and any other failure propagates.
        /// </summary>
        public static bool PolicyExists(ISession session, string username, IDocument attachmentDocument)
        {
            var policyExists = true;

            // Nulls are checked in the order session, document, username, so only the first null
            // one is reported.
            if (session == null || username == null || attachmentDocument == null)
            {
                if (session == null)
                {
                    ClassLogger.Info("Session is null in DotCMIS.DocumentUtils.PolicyExists");
                    throw new NullReferenceException("Something went wrong with your Session, please try again");
                }
                if (attachmentDocument == null)
                {
                    ClassLogger.Info("Attached Document is null in DotCMIS.DocumentUtils.CreatePolicy");
                    throw new NullReferenceException(
                        "Something went wrong with your attached Document, please try again");
                }

                ClassLogger.Info("Username is null in DotCMIS.DocumentUtils.CreatePolicy");
                throw new NullReferenceException("Something went wrong with your credentials, please try again");
            }

            try
            {
                // The cache-disabled context makes this a server read, so it sees policies created
                // or removed earlier.
                var policy = session.GetObjectByPath(
                    $"/policies/{username}/{attachmentDocument.Id}", SessionUtils.CreateOperationContext(session));
                attachmentDocument.ApplyPolicy(policy);
                ClassLogger.Info(LogMessages.ApplyPolicy, attachmentDocument.Id, policy.Id);
            }
            catch (CmisObjectNotFoundException)
            {
                policyExists = false;
            }

            return policyExists;
        }

        /// <summary>
        /// Creates a policy named after the document id in the user's policy folder, which
        /// GetFolder creates if missing, and applies it to the document. policyProperties holds the
        /// policy-specific entries, such as the password or valid-until dictionaries from
        /// PropertyCreationUtils.
        /// </summary>
        public static void CreatePolicy(ISession session, string username, IDocument attachmentDocument, Dictionary<string, object> policyProperties)
        {
            // Nulls are reported in the order session, document, properties, username.
            if (session == null || username == null || attachmentDocument == null || policyProperties == null)
            {
                if (session == null)
                {
                    ClassLogger.Info("Session is null in DotCMIS.DocumentUtils.CreatePolicy");
                    throw new NullReferenceException("Something went wrong with your Session, please try again");
                }
                if (attachmentDocument == null)
                {
                    ClassLogger.Info("attachedDocument is null in DotCMIS.DocumentUtils.CreatePolicy");
                    throw new NullReferenceException(
                        "Something went wrong with your attached Document, please try again");
                }

                if (policyProperties == null)
                {
                    ClassLogger.Info("PolicyProperties are null in DotCMIS.DocumentUtils.CreatePolicy");
                    throw new NullReferenceException(
                        "Something went wrong, please try again");
                }

                ClassLogger.Info("Username is null in DotCMIS.DocumentUtils.CreatePolicy");
                throw new NullReferenceException("Something went wrong with your credentials, please try again");
            }

            var userPolicyFolder = FolderUtils.GetFolder(session, $"/policies/{username}");
            var policyId = userPolicyFolder.CreatePolicy(CreateFullPolicyProperties(policyProperties, attachmentDocument.Id));
            attachmentDocument.ApplyPolicy(policyId);
            ClassLogger.Info(LogMessages.ApplyPolicy, attachmentDocument.Id, policyId.Id);
        }
    }
}
