/*
 * Helpers for Outlook COM objects: releasing runtime callable wrappers, and attaching a fixed PNG
 * icon as an inline image that HTML bodies can reference by content ID.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NLog;
using Microsoft.Office.Interop.Outlook;
using jalteRex.Objects;
using jalteRex.Exceptions;
using jalteRex.DotCMIS;
using Exception = System.Exception;

namespace jalteRex.Utils.Objects
{
    static class SendableItemUtils
    {
        #region Properties

        /// <summary>
        /// Path.Combine with a single argument just returns it. The path is the Resources folder
        /// under the roaming application-data folder.
        /// </summary>
        private static readonly string AttachFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\dortaRex Outlook Add-In\Resources\AttachFileIcon.png");

        #endregion

        #region Constants
        
        /// <summary>
        /// This is public so HTML can refer to the icon as "cid:AttachedFile", which is what
        /// RibbonUtils.HTML_LINK does.
        /// </summary>
        public const string CONTENT_ID_ATTACHFILE = "AttachedFile";

        private const string PROPERTY_TAG_CONTENT_TYPE = @"http://schemas.microsoft.com/mapi/proptag/0x370E001F";
        private const string PROPERTY_TAG_CONTENT_ID = @"http://schemas.microsoft.com/mapi/proptag/0x3712001F";
        private const string PROPERTY_TAG_CONTENT_ENCODING = @"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B";

        private const string CONTENT_TYPE_ATTACHFILE = @"image/png";

        #endregion

        #region Methods

        public static void ReleaseComObjects(params object[] objectsToRelease)
        {
            // Null entries and plain .NET objects are skipped, so callers can pass every variable
            // they hold, including ones that were never assigned.
            var objects = objectsToRelease.Where(objectToRelease => objectToRelease != null && Marshal.IsComObject(objectToRelease)).ToList();

            foreach (var objectToRelease in objects)
                Marshal.ReleaseComObject(objectToRelease);
        }

        public static void CreateAttachFileAsEmbeddedImage(Attachments attachments, out PropertyAccessor propertyAccessor)
        {            
            var attachment = attachments.Add(AttachFilePath, Type.Missing, Type.Missing, Type.Missing);
            propertyAccessor = attachment.PropertyAccessor;
            // Setting the content type and content ID makes the attachment addressable from the
            // HTML body as an embedded image.
            propertyAccessor.SetProperty(PROPERTY_TAG_CONTENT_TYPE, CONTENT_TYPE_ATTACHFILE);
            propertyAccessor.SetProperty(PROPERTY_TAG_CONTENT_ID, CONTENT_ID_ATTACHFILE);
            propertyAccessor.SetProperty(PROPERTY_TAG_CONTENT_ENCODING, true);
            // The attachment wrapper is released here, but the property accessor handed back
            // through the out parameter is not. The caller owns it and should pass it to
            // ReleaseComObjects when done.
            ReleaseComObjects(attachment);
        }

        #endregion
    }
}
