/*
 * Resolves repository folders by path and creates missing ones. GetFolder and CreateFolder call
 * each other. A folder that is not found is created by CreateFolder, which first resolves its
 * parent through GetFolder, so missing ancestors are created from the top down. CreateFolder
 * avoids name clashes by adding a numbered suffix.
 */
using jalteRex.Exceptions;
using jalteRex.Resources;
using DotCMIS.Client;
using DotCMIS.Exceptions;
using NLog;
using System;
using System.Globalization;
using System.IO;
using jalteRex.General;
using dsDotNetUtils.Utils.General;

namespace jalteRex.DotCMIS
{
    public class FolderUtils
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns the folder at the path, creating it if missing; any other failure is wrapped
        /// once in DortaRexGeneralException.
        /// </summary>
        public static IFolder GetFolder(ISession session, string path)
        {
            IFolder folder;
            try
            {
                folder = (IFolder) session.GetObjectByPath(DortaRexAgreements.ConvertToCmisPath(path),
                    SessionUtils.CreateOperationContext(session));
            }
            catch (CmisObjectNotFoundException)
            {
                // Exceptions thrown from this catch block are not caught by the catch clause
                // below, so they leave GetFolder unchanged.
                folder = CreateFolder(session, Path.GetDirectoryName(path), FileUtils.GetFolderName(path));
            }
            catch (Exception ex)
            {
                if (ex is DortaRexGeneralException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(ex);
            }

            ClassLogger.Info(LogMessages.GetFolder, folder.Name);
            return folder;
        }

        /// <summary>
        /// Creates folderName inside path and returns it. If that name is taken, the first free
        /// name folderName(n) with n counting from 1 is used; with Reports and Reports(1) present,
        /// Reports(2) is created.
        /// </summary>
        public static IFolder CreateFolder(ISession session, string path, string folderName)
        {
            var folderAlreadyCreated = true;
            var folderNumber = 1;

            var newFolderName = folderName;

            try
            {
                // A not-found result here jumps to the outer catch, which keeps the plain name.
                session.GetObjectByPath(DortaRexAgreements.ConvertToCmisPath(Path.Combine(path, folderName)),
                    SessionUtils.CreateOperationContext(session));

                while (folderAlreadyCreated)
                {
                    try
                    {
                        // folderNumber is incremented after use, so the probes run (1), (2) and so
                        // on until one reports not found.
                        newFolderName = string.Format(CultureInfo.CurrentCulture, folderName + "({0})", folderNumber++);
                        session.GetObjectByPath(
                            DortaRexAgreements.ConvertToCmisPath(Path.Combine(path, newFolderName)));
                    }
                    catch (CmisObjectNotFoundException)
                    {
                        folderAlreadyCreated = false;
                    }
                }
            }
            catch (CmisObjectNotFoundException)
            {
                newFolderName = folderName;
            }
            catch (Exception ex)
            {
                if (ex is DortaRexGeneralException)
                {
                    throw;
                }

                throw new DortaRexGeneralException(ex);
            }

            // The parent is resolved through GetFolder, which also creates it if it is missing.
            var createdFolder = GetFolder(session, path)
                .CreateFolder(PropertyCreationUtils.GetPropertiesToCreateFolder(newFolderName));

            ClassLogger.Info(LogMessages.CreateFolder);
            return createdFolder;
        }
    }
}
