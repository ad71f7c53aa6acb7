/*
 * Shared constants and helpers for sending files. They cover the size limits used in the size
 * exceptions' messages, the folder-name rules and CMIS character set, conversion of paths to CMIS
 * form, and the display text for attached files.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using dsDotNetUtils.Utils.General;

namespace jalteRex.General
{
    public static class DortaRexAgreements
    {
        public const int MAX_LENGTH_OF_FOLDER_NAME = 255;
        public const string POLICIES_PATH = "/policies/";
        public const int MAX_GB_SIZE_TO_SEND = 10;
        public const int MAX_GB_SIZE_TO_SEND_TOTAL = 20;

        /// <summary>
        /// Swaps the platform separator for the alternate one. On Windows, a\b\c becomes a/b/c;
        /// where both separators are '/', the path comes back unchanged.
        /// </summary>
        public static string ConvertToCmisPath(string path)
        {
            return path.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Builds "name (size)" from the file name part of the path and FileUtils' readable size.
        /// For example, C:\docs\a.pdf gives "a.pdf (…)".
        /// </summary>
        public static string GetDisplayNameOfAttachedFile(string path)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Path.GetFileName(path));
            stringBuilder.Append(" (");
            stringBuilder.Append(FileUtils.GetSizeReadable(path));
            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        public static Uri UriFaq
        {
            get
            {
                return new Uri("https://www.product-faq.example/?id=183");
            }
        }

        /// <summary>
        /// Each read returns a new collection, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public static Collection<string> InvalidFolderNames
        {
            get { return new Collection<string> { ".", ".." }; }
        }

        /// <summary>
        /// Also rebuilt on every read, holding twelve characters.
        /// </summary>
        public static Collection<char> InvalidCharactersForCMIS
        {
            get
            {
                return new Collection<char>
                {
                    '/',
                    '\\',
                    '?',
                    ':',
                    '*',
                    '"',
                    '>',
                    '<',
                    '|',
                    '[',
                    ']',
                    '\''
                };
            }
        }
    }
}
