/*
 * Static helpers that turn mail subjects and file paths into folder names and display strings,
 * using the character and name rules in DortaRexAgreements. GetNameOfItemFolderOfAttachments
 * builds on RemoveInvalidCharacters. IsValidFolderName checks a name against the same
 * invalid-character set plus a list of reserved names.
 */
using jalteRex.General;
using dsDotNetUtils.Utils.General;
using System;
using System.Linq;
using System.Text;

namespace jalteRex.Utils.Objects
{
    static class ConfigUtils
    {
        #region Public Methods

        public static string GetNameOfItemFolderOfAttachments(string subject)
        {
            StringBuilder nameOfFolder = new StringBuilder();
            // The timestamp and underscore take 16 characters, so at most
            // MAX_LENGTH_OF_FOLDER_NAME minus 16 characters of the cleaned subject survive. Local
            // time is used, so two calls within the same second with the same subject give the
            // same name.
            nameOfFolder.Append(DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture));
            nameOfFolder.Append("_");
            nameOfFolder.Append(RemoveInvalidCharacters(subject));

            string shortenedNameOfFolder;

            if (nameOfFolder.Length <= DortaRexAgreements.MAX_LENGTH_OF_FOLDER_NAME)
            {
                shortenedNameOfFolder = nameOfFolder.ToString();
            }
            else
            {
                // Truncation keeps the start, so the timestamp prefix stays intact and only the
                // tail of the subject is dropped.
                shortenedNameOfFolder = nameOfFolder.ToString().Substring(0, DortaRexAgreements.MAX_LENGTH_OF_FOLDER_NAME);
            }

            return shortenedNameOfFolder;
        }

        public static string GetDisplayNameOfAttachedFile(string path, bool includeWholePath=false)
        {
            StringBuilder displayName = new StringBuilder();
            // The result has the form "name (size)". The full path is given to
            // FileUtils.GetSizeReadable whether or not it is shown.
            displayName.Append(includeWholePath ? path : System.IO.Path.GetFileName(path));
            displayName.Append(" (");
            displayName.Append(FileUtils.GetSizeReadable(path));
            displayName.Append(")");
            return displayName.ToString();
        }

        public static string RemoveInvalidCharacters(string text)
        {
            StringBuilder cleanedUpName = new StringBuilder(text);
            foreach (char invalidCharacter in DortaRexAgreements.InvalidCharactersForCMIS)
            {
                // Every occurrence of each invalid character is removed, not just the first.
                cleanedUpName.Replace(invalidCharacter.ToString(), string.Empty);
            }
            return cleanedUpName.ToString();
        }

        public static bool IsValidFolderName(string folderName)
        {

                bool isValid = !String.IsNullOrEmpty(folderName);

                // The loops never exit early. A single match anywhere sets the result to false,
                // and nothing sets it back.
                foreach (string invalidName in DortaRexAgreements.InvalidFolderNames)
                {
                    if (folderName == invalidName)
                    {
                        isValid = false;
                    }
                }

                foreach (char invalidCharacter in DortaRexAgreements.InvalidCharactersForCMIS)
                {
                    if (folderName.Contains(invalidCharacter))
                    {
                        isValid = false;
                    }
                }

                return isValid;
        }

        #endregion
    }
}
