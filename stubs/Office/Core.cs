// Stand-in for the Office core types (Microsoft.Office.Core) the add-in uses: the ribbon interfaces, which the
// Outlook stand-in calls as Office does, and the task pane dock positions.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        /// <summary>The window the control is in: an Explorer or an Inspector.</summary>
        dynamic Context { get; }
        string Tag { get; }
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }
}
