/*
 * Wraps an Outlook mail item as a sendable item. Subject, body reads and the Send and Close events
 * go directly to the mail. A body write first runs the embedded-image attachment step through
 * SendableItemUtils and then sets the HTML. It afterwards releases the temporary COM objects it
 * fetched.
 */
using System;
using System.Runtime.InteropServices;
using jalteRex.Exceptions;
using jalteRex.Resources;
using jalteRex.Utils.Objects;
using Microsoft.Office.Interop.Outlook;
using OutlookItemEvents = Microsoft.Office.Interop.Outlook.ItemEvents_10_Event;
using OutlookMailItem = Microsoft.Office.Interop.Outlook.MailItem;
using OutlookAttachments = Microsoft.Office.Interop.Outlook.Attachments;
using OutlookPropertyAccessor = Microsoft.Office.Interop.Outlook.PropertyAccessor;

namespace jalteRex.Objects
{
    class DortaRexMail : ISendableItem
    {
        #region Contructors
        public DortaRexMail(OutlookMailItem item)
        {
            _baseItem = item;
        }
        #endregion
        #region Fields

        private readonly OutlookMailItem _baseItem;
        #endregion Fields

        /// <summary>
        /// Any failure reaches the caller as DortaRexGeneralException; one that already is that type
        /// is rethrown unchanged so it is not wrapped twice.
        /// </summary>
        private void SetHtmlBody(string newHtmlBody)
        {
            // Fetched outside the try, so a failure reading Attachments reaches the caller
            // unwrapped and nothing is released.
            OutlookAttachments attachments = _baseItem.Attachments;
            // Starts as null so the finally block still has a value to pass when the embed call
            // throws before assigning it.
            OutlookPropertyAccessor outlookPropertyAccessor = null;
            try
            {
                // Runs before the body is assigned, so if it throws the mail keeps its previous
                // HTML.
                SendableItemUtils.CreateAttachFileAsEmbeddedImage(attachments, out outlookPropertyAccessor);
                _baseItem.HTMLBody = newHtmlBody;
            }
            catch (System.Exception ex)
            {
                if (ex is DortaRexGeneralException)
                {
                    throw;
                }

              
                throw new DortaRexGeneralException(ex);
            }
            finally
            {
                // Releases the temporaries only; the wrapped mail item stays in use through this
                // instance after a body write.
                SendableItemUtils.ReleaseComObjects(
                    new object[] { attachments, outlookPropertyAccessor });
            }
        }
        #region Events

        public event ItemEvents_10_SendEventHandler BeforeSend
        {
            add
            {
                ((OutlookItemEvents)_baseItem).Send += value;
            }
            remove
            {
                ((OutlookItemEvents)_baseItem).Send -= value;
            }
        }

        /// <summary>
        /// Close handlers attach to the mail's COM event as with BeforeSend, so removal needs the
        /// same delegate that was added.
        /// </summary>
        public event ItemEvents_10_CloseEventHandler BeforeClose
        {
            add
            {
                ((OutlookItemEvents)_baseItem).Close += value;
            }
            remove
            {
                ((OutlookItemEvents)_baseItem).Close -= value;
            }
        }

        #endregion Events
        #region Properties

        /// <summary>
        /// Exposes the raw Outlook item, which this wrapper never releases.
        /// </summary>
        public object BaseItem => _baseItem;

        public string Subject
        {
            get { return _baseItem.Subject; }
            set { _baseItem.Subject = value; }
        }

        public string HtmlBody
        {
            get { return _baseItem.HTMLBody; }
            set { SetHtmlBody(value); }
        }

        /// <summary>
        /// Line-break markup, whereas the appointment wrapper returns an empty string.
        /// </summary>
        public string Formatting => "<br />";

        public bool IsSent { get; set; }


        #endregion Properties
    }
}
