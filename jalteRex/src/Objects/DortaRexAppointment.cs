/*
 * Presents an Outlook appointment through the same sendable-item surface as a mail. Subject and
 * the Send and Close events pass straight through to the appointment. Its HTML body is read from a
 * separate mail item that is built on first use and cached, and writes go through WriteHtmlBody.
 */
using System.Runtime.InteropServices;
using jalteRex.Exceptions;
using jalteRex.Resources;
using jalteRex.Utils.Objects;
using Microsoft.Office.Interop.Outlook;
using OutlookItemEvents = Microsoft.Office.Interop.Outlook.ItemEvents_10_Event;
using OutlookExceptionEvents = Microsoft.Office.Interop.Outlook.AppointmentItemEvents_12_Event;
using OutlookAppointmentItem = Microsoft.Office.Interop.Outlook.AppointmentItem;
using OutlookMailItem = Microsoft.Office.Interop.Outlook.MailItem;
using OutlookOlBodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat;
using WordDocument = Microsoft.Office.Interop.Word.Document;

namespace jalteRex.Objects
{
    partial class DortaRexAppointment : ISendableItem
    {
        #region Fields
        private readonly OutlookAppointmentItem _baseItem;
        private OutlookMailItem _itemWithHtmlBody;
        private OutlookMailItem _testMailItem;
        private WordDocument _editorMailItem;
        private WordDocument _editorBaseItem;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only stores references, so no Outlook call is made until a member is used.
        /// </summary>
        public DortaRexAppointment(ThisAddIn parent, OutlookAppointmentItem item)
        {
            _baseItem = item;
            _parent = parent;
        }

        #endregion Constructors

        #region Properties

        public object BaseItem => _baseItem;

        public string Subject
        {
            get { return _baseItem.Subject; }
            set { _baseItem.Subject = value; }
        }

        public string HtmlBody
        {
            get { return ItemWithHtmlBody.HTMLBody; }
            set { WriteHtmlBody(value); }
        }

        /// <summary>
        /// Appointments add no separator markup, unlike the mail wrapper's "&lt;br /&gt;".
        /// </summary>
        public string Formatting => string.Empty;

        /// <summary>
        /// The first read builds the mail item with CreateItemWithHtmlBody and stores it in the
        /// field, so every later read reuses that same object.
        /// </summary>
        private OutlookMailItem ItemWithHtmlBody => _itemWithHtmlBody ?? (_itemWithHtmlBody = CreateItemWithHtmlBody());

        public bool IsSent { get; set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Each add and remove goes through the item's event interface, so the handler is attached to the
        /// COM Send event of the appointment, not to this wrapper.
        /// </summary>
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
        /// Close handlers are forwarded the same way, so removing one needs the same delegate
        /// instance that was added.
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
    }
}
