using Microsoft.Office.Interop.Outlook;

namespace jalteRex.Objects
{
    /// <summary>
    /// A mail or an appointment that files can be attached to safely.
    /// </summary>
    interface ISendableItem
    {
        object BaseItem { get; }

        string Subject { get; set; }

        string HtmlBody { get; set; }

        string Formatting { get; }

        bool IsSent { get; set; }

        event ItemEvents_10_SendEventHandler BeforeSend;

        event ItemEvents_10_CloseEventHandler BeforeClose;
    }
}
