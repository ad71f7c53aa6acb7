/*
 * Answers Office ribbon callbacks for Outlook. GetCustomUI picks a ribbon XML resource by ribbon
 * id, and the other public methods are the callbacks that XML names, returning labels, tips and
 * images or handling clicks. An attach click wraps the window's current item as a mail or an
 * appointment and passes it to AttachmentRibbonFunctionality, which keeps the per-item facade. The
 * backstage server and options buttons use the BackstageRibbonFunctionality instance made in the
 * constructor, while the feedback, log and tutorial links call its static members.
 */
#region

using System;
using System.Drawing;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using NLog;
using jalteRex.Objects;
using jalteRex.Resources;
using Exception = System.Exception;
using Resources = jalteRex.Resources;

#endregion

namespace jalteRex.UI.RibbonFunctionality;

[System.Runtime.InteropServices.ComVisible(true)]
public partial class RibbonExtensibility : IRibbonExtensibility
{
    private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Created once per ribbon object and shared by every server and options click on it.
    /// </summary>
    private readonly BackstageRibbonFunctionality _backstageRibbonFunctionality;
    private readonly ThisAddIn _parentAddIn;

    public RibbonExtensibility(ThisAddIn parentAddIn)
    {
        _parentAddIn = parentAddIn;
        _backstageRibbonFunctionality = new BackstageRibbonFunctionality();
        ClassLogger.Trace(Resources.LogMessages.MethodAddInFunctionality);
    }

    #region Functions

    /// <summary>
    /// Office passes the id of the ribbon being loaded: the explorer window gets the backstage XML,
    /// compose windows get the new-mail XML, appointments get the appointment XML, and any other id
    /// gets an empty string, which adds no custom UI there.
    /// </summary>
    public string GetCustomUI(string ribbonId)
    {
        ClassLogger.Trace(Resources.LogMessages.MethodGetCustomUI, ribbonId);
        switch (ribbonId)
        {
            case "Microsoft.Outlook.Explorer":
                return FileResources.AttachmentRibbonExtensibilityBackstage;
            case "Microsoft.Outlook.Mail.Compose":
                return FileResources.AttachmentRibbonExtensibilityNewMailMessage;
            case "Microsoft.Outlook.Appointment":
                return FileResources.AttachmentRibbonExtensibilityAppointment;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The item to attach to is read from the control's context at click time, not from a stored
    /// field, so each window acts on its own item.
    /// </summary>
    public void ButtonAttach_Click(IRibbonControl control)
    {
        ClassLogger.Trace(Resources.LogMessages.RibbonClick, control.Id);
        AttachFilesDependentOnSendItem(control);
    }

    public Bitmap ButtonAttach_GetImage(IRibbonControl control)
    {
        return FileResources.AttachFile;
    }

    public string GroupDortaRex_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelTabDortaRexShort;
    }

    public string ButtonAttach_GetTip(IRibbonControl control)
    {
        return UILabels.TipAttach;
    }

    public string ButtonAttach_GetLabel(IRibbonControl control)
    {
        return UILabels.ButtonAttachFileSafely;
    }

    public void ChangeServerButton_Click(IRibbonControl control)
    {
        ClassLogger.Trace(Resources.LogMessages.RibbonClick, control.Id);
        _backstageRibbonFunctionality.ChangeServer();
    }

    public void ChangeOptionsButton_Click(IRibbonControl control)
    {
        ClassLogger.Trace(Resources.LogMessages.RibbonClick, control.Id);
        _backstageRibbonFunctionality.ChangeOptions();
    }

    public Bitmap ButtonServer_GetImage(IRibbonControl control)
    {
        return FileResources.serverConfiguration_64x64;
    }

    public Bitmap ButtonOptions_GetImage(IRibbonControl control)
    {
        return FileResources.settings_64x64;
    }

    public string ButtonServer_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelChangeServer;
    }

    public string ButtonOptions_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelOptions;
    }

    public string DescriptionChangeOptions_GetHelperText(IRibbonControl control)
    {
        return UILabels.DescriptionChangeOptions;
    }

    public string DescriptionChangeServer_GetHelperText(IRibbonControl control)
    {
        return UILabels.DescriptionChangeServer;
    }

    public Bitmap DortaRexHeader_GetImage(IRibbonControl control)
    {
        return FileResources.ds_business_filemanager_Schriftzug_276;
    }

    public string LabelVersion_GetLabel(IRibbonControl control)
    {
        // Fills the version label format with the executing assembly's version at callback time.
        return string.Format(UILabels.Version, Assembly.GetExecutingAssembly().GetName().Version);
    }

    public string LabelCheckVersion_GetLabel(IRibbonControl control)
    {
        return UILabels.CheckUpdates;
    }

    public string LinkDownload_GetLabel(IRibbonControl control)
    {
        return UILabels.Download;
    }

    public string LabelCopyright_GetLabel(IRibbonControl control)
    {
        return string.Format(UILabels.Copyright, DateTime.Now.Year);
    }

    public string LinkHelp_GetLabel(IRibbonControl control)
    {
        return UILabels.Help;
    }

    public string LabelCheckInfo_GetLabel(IRibbonControl control)
    {
        return UILabels.CheckInfo;
    }

    public string LinkDortaRex_GetLabel(IRibbonControl control)
    {
        return UILabels.DortaRex;
    }

    public string LinkFeedback_GetLabel(IRibbonControl control)
    {
        return UILabels.Feedback;
    }

    public string LinkLog_GetLabel(IRibbonControl control)
    {
        return UILabels.ShowLog;
    }

    public string LabelTutorial_GetLabel(IRibbonControl control)
    {
        return UILabels.Functionality;
    }

    public string LinkTutorial_GetLabel(IRibbonControl control)
    {
        return UILabels.Tutorial;
    }

    public string LinkFaq_GetLabel(IRibbonControl control)
    {
        return UILabels.Faq;
    }

    public string LinkContact_GetLabel(IRibbonControl control)
    {
        return UILabels.Contact;
    }

    public void LinkFeedback_OnAction(IRibbonControl control)
    {
        BackstageRibbonFunctionality.CreateFeedbackMail(_parentAddIn);
    }

    public void LinkLog_OnAction(IRibbonControl control)
    {
        BackstageRibbonFunctionality.OpenLog();
    }

    public void LinkTutorial_OnAction(IRibbonControl control)
    {
        BackstageRibbonFunctionality.OpenTutorial();
    }
    #endregion

    #region Helpers

    public string GroupAddIn_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelGroupAddIn;
    }

    public string GroupInfo_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelGroupInfo;
    }

    public string GroupHelp_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelGroupHelp;
    }

    public string TabDortaRex_GetLabel(IRibbonControl control)
    {
        return UILabels.LabelTabDortaRex;
    }

    /// <summary>
    /// Picks the wrapper by the runtime type of the current item; the appointment wrapper also
    /// needs the add-in, the mail wrapper does not.
    /// </summary>
    private void AttachFilesDependentOnSendItem(IRibbonControl control)
    {
        ISendableItem currentSendItem = null;
        if (control.Context.CurrentItem is MailItem)
            currentSendItem = new DortaRexMail(control.Context.CurrentItem as MailItem);
        else if (control.Context.CurrentItem is AppointmentItem)
            currentSendItem = new DortaRexAppointment(_parentAddIn, control.Context.CurrentItem as AppointmentItem);

        // An item that is neither a MailItem nor an AppointmentItem leaves currentSendItem null,
        // and the click then does nothing.
        if (currentSendItem != null) AttachmentRibbonFunctionality.AttachFiles(_parentAddIn, currentSendItem);
    }
    #endregion
}
