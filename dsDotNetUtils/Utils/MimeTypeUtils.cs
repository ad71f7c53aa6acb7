/*
 * Maps a file name's extension to a MIME type through a fixed table, falling back to the generic
 * binary type for unknown extensions.
 */
using System.Collections.Generic;
using System.IO;

namespace dsDotNetUtils.Utils.General
{
    public static class MimeTypeUtils
    {
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".txt", "text/plain" }, { ".htm", "text/html" }, { ".html", "text/html" }, { ".csv", "text/csv" },
            { ".xml", "application/xml" }, { ".pdf", "application/pdf" }, { ".zip", "application/zip" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" },
            { ".doc", "application/msword" }, { ".xls", "application/vnd.ms-excel" }, { ".ppt", "application/vnd.ms-powerpoint" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" }
        };

        public static string GetMIMEType(string fileName)
        {
            // The extension keeps its dot and is lower-cased, so "Report.PDF" gives ".pdf" and
            // application/pdf. A name without extension gives an empty key, which misses the table
            // and yields the fallback.
            return MimeTypes.TryGetValue(Path.GetExtension(fileName).ToLowerInvariant(), out var mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
