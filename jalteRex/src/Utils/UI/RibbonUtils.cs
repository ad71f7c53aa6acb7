/*
 * Builds HTML that lists uploaded documents as download links and inserts it right after the
 * opening body tag of a mail body. AddHtmlFilepaths gets link names and URLs from DocumentUtils
 * and fills the FileResources.HtmlForDownloadFiles template with a header, the links and a footer.
 * The footer carries the expiry date and an optional password note. The result is spliced into the
 * body, and any failure comes out as DortaRexGeneralException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NLog;
using jalteRex.Constants;
using jalteRex.Exceptions;
using jalteRex.DotCMIS;
using jalteRex.Objects;
using jalteRex.Resources;
using DotCMIS.Client;

namespace jalteRex.Utils.UI
{
    static class RibbonUtils
    {
        #region Constants

        /// <summary>
        /// (?i) makes "body" case-insensitive, and [^&gt;]* lets the tag carry attributes up to the
        /// first "&gt;".
        /// </summary>
        public const string REGEX_BODY_TAG = "<(?i)body[^>]*>";
        /// <summary>
        /// {0} is the link text and {1} the URL. The image refers to the inline attachment whose
        /// content ID SendableItemUtils sets to "AttachedFile".
        /// </summary>
        public const string HTML_LINK = "<img src='cid:AttachedFile'/>&nbsp;<a href='{1}'>{0}</a>";
        public const string HTML_LINE_BREAK = "<br />";
        public const string HTML_SPACE = "&nbsp;";

        #endregion

        #region Fields

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Methods

        public static string AddHtmlFilepaths(List<IDocument> uploadedDocuments, DateTime validUntilDate, string htmlBody, string formatting, bool passwordEnabled)
        {
            string bodyWithLinks;

            try
            {
                // The dictionary maps display names to URLs built on the absolute
                // DortaRexDownloadUri.
                var uploadedFilePaths = DocumentUtils.GetUploadedFilenames2Link(Config.Instance.DortaRexDownloadUri.AbsoluteUri, uploadedDocuments);

                var htmlForDownloadFiles = CreateHtmlBodyForDownloadFiles(formatting, uploadedFilePaths, validUntilDate, passwordEnabled);

                var indexOfEndOfBodyTag = GetIndexOfEndOfBodyTag(htmlBody);

                // Insert places the block directly after the opening body tag, ahead of any
                // existing content.
                bodyWithLinks = htmlBody.Insert(indexOfEndOfBodyTag, htmlForDownloadFiles);
            }
            catch (Exception rootException)
            {
                // Already-wrapped exceptions pass through. Others are wrapped, including the
                // InvalidOperationException for a body without a body tag.
                if (rootException is DortaRexGeneralException) throw;
                throw new DortaRexGeneralException(rootException);
            }

            // This is logged only when the insertion succeeded.
            ClassLogger.Info(LogMessages.CreateHtmlBodyWithLinksSuccessfully);
            return bodyWithLinks;
        }

        #endregion

        #region Private Methods

        private static int GetIndexOfEndOfBodyTag(string textWithBodyTag)
        {
            int indexOfEndOfBodyTag;
            var regex = new Regex(REGEX_BODY_TAG);
            var match = regex.Match(textWithBodyTag);

            if (match.Success)
            {
                // For example, with "<html><BODY class='x'>hi" the match starts at 6 with length
                // 16, giving 22, the index of "hi".
                indexOfEndOfBodyTag = match.Index + match.Length;
             }
            else
            {
                // A body without an opening body tag cannot take the links, and AddHtmlFilepaths
                // wraps this exception.
                throw new InvalidOperationException();
            }

            return indexOfEndOfBodyTag;
        }

        private static string CreateHtmlBodyForDownloadFiles(string specificSendableItemFormatting, Dictionary<string, string> uploadedFilePaths, DateTime validUntilDate, bool passwordEnabled)
        {
            // The template placeholders are 0 for the header, 1 for the links, 2 for the footer
            // and 3 for the formatting passed by the caller.
            return string.Format(FileResources.HtmlForDownloadFiles, UILabels.DownloadFilesTextHeader, CreateHtmlForUploadLinks(uploadedFilePaths), CreateHtmlFooter(validUntilDate, passwordEnabled), specificSendableItemFormatting);
        }

        private static string CreateHtmlForUploadLinks(Dictionary<string, string> uploadedFilePaths)
        {
            List<string> htmlLinks = uploadedFilePaths.Select(uploadedFilePath => string.Format(HTML_LINK, uploadedFilePath.Key, uploadedFilePath.Value)).ToList();
            // Links are separated by line breaks, with none after the last. An empty dictionary
            // gives an empty string.
            return string.Join(HTML_LINE_BREAK, htmlLinks);
        }

        private static string CreateHtmlFooter(DateTime validUntilDate, bool passwordEnabled)
        {
            StringBuilder dortaRexFooter = new StringBuilder();
            // Quoting the hyphens keeps them literal in any culture. This label gets
            // year-month-day, and the second label below gets day.month.year.
            dortaRexFooter.Append(string.Format(UILabels.DownloadFilesTextValidDate, validUntilDate.ToString("yyyy'-'MM'-'dd")));
            if (passwordEnabled)
            {
                dortaRexFooter.Append(UILabels.DownloadFilesTextPassword);
            }
            // Each label's password note follows its own date, so with passwordEnabled the order
            // is date, note, date, note.
            dortaRexFooter.Append(string.Format(UILabels.DownloadFilesTextValidDateDE_DONOTTRANSLATE, validUntilDate.ToString("dd.MM.yyyy")));
            if (passwordEnabled)
            {
                dortaRexFooter.Append(UILabels.DownloadFilesTextPasswordDE_DONOTTRANSLATE);
            }

            return dortaRexFooter.ToString();
        }

        #endregion
    }
}
