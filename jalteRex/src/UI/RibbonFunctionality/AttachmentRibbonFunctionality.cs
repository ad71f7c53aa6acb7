/*
 * Keeps one SendableItemFacade per Outlook item in a static list, so repeated attach clicks on the
 * same mail or appointment reach the same facade and the state it holds. GetSendItemContainer
 * finds or creates the entry, AttachFiles goes through it, and RemoveInspected is the only way an
 * entry leaves the list.
 */
#region

using NLog;
using System.Collections.Generic;
using jalteRex.Objects;
using Resources = jalteRex.Resources;

#endregion

namespace jalteRex.UI.RibbonFunctionality;

public static class AttachmentRibbonFunctionality
{
    private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
    private static readonly List<SendableItemFacade> InspectedSendItemContainers = new();

    internal static void RemoveInspected(SendableItemFacade mailFacadeToRemove)
    {
        // List.Remove drops the first matching facade and does nothing if it is absent.
        InspectedSendItemContainers.Remove(mailFacadeToRemove);
        ClassLogger.Trace(Resources.LogMessages.RemovedMailItemFacade);
    }

    internal static void AttachFiles(ThisAddIn parentAddIn, ISendableItem currentSendItem)
    {
        GetSendItemContainer(parentAddIn, currentSendItem).AttachFiles();
        ClassLogger.Info(Resources.LogMessages.InspectedMailItems, InspectedSendItemContainers.Count);
    }

    internal static SendableItemFacade GetSendItemContainer(ThisAddIn parentAddIn, ISendableItem currentSendItem)
    {
        var inspectedSendItemContainer =
            InspectedSendItemContainers.Find(sendItemContainer => sendItemContainer.BaseSendItem.BaseItem == currentSendItem.BaseItem);
        if (inspectedSendItemContainer == null)
        {
            inspectedSendItemContainer = new SendableItemFacade(parentAddIn, currentSendItem);
            InspectedSendItemContainers.Add(inspectedSendItemContainer);
        }

        return inspectedSendItemContainer;
    }
}
