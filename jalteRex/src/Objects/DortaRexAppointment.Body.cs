using OutlookMailItem = Microsoft.Office.Interop.Outlook.MailItem;
using OutlookOlBodyFormat = Microsoft.Office.Interop.Outlook.OlBodyFormat;
using OutlookOlItemType = Microsoft.Office.Interop.Outlook.OlItemType;
using WordDocument = Microsoft.Office.Interop.Word.Document;
using WordCollapseDirection = Microsoft.Office.Interop.Word.WdCollapseDirection;

namespace jalteRex.Objects
{
    partial class DortaRexAppointment
    {
        private readonly ThisAddIn _parent;

        /// <summary>
        /// An empty mail item in HTML format; its body takes what is to be added to the appointment.
        /// </summary>
        private OutlookMailItem CreateItemWithHtmlBody()
        {
            var itemWithHtmlBody = (OutlookMailItem)_parent.Application.CreateItem(OutlookOlItemType.olMailItem);
            itemWithHtmlBody.BodyFormat = OutlookOlBodyFormat.olFormatHTML;
            _editorMailItem = (WordDocument)itemWithHtmlBody.GetInspector.WordEditor;
            _editorBaseItem = (WordDocument)_baseItem.GetInspector.WordEditor;
            return itemWithHtmlBody;
        }

        /// <summary>
        /// Writes the body into the mail item, then appends its formatted content after the
        /// appointment's own text.
        /// </summary>
        private void WriteHtmlBody(string value)
        {
            ItemWithHtmlBody.HTMLBody = value;
            var endOfAppointment = _editorBaseItem.Content;
            object direction = WordCollapseDirection.wdCollapseEnd;
            endOfAppointment.Collapse(ref direction);
            endOfAppointment.FormattedText = _editorMailItem.Content.FormattedText;
        }
    }
}
