/*
 * Last tutorial page, about settings; it follows the watch files page and ends the chain.
 */
#region

using System.Drawing;
using jalteRex.Objects;
using jalteRex.Resources;

#endregion

namespace jalteRex.UI.TutorialPages;

internal class TutorialPageSettings : ITutorialPage
{
    public TutorialPageSettings(ITutorialPage previousPage)
    {
        PreviousPage = previousPage;
    }

    public string TextFirstButton => UILabels.ButtonBack;

    /// <summary>
    /// The second button reads as a finish label rather than next, since there is no following
    /// page.
    /// </summary>
    public string TextSecondButton => UILabels.ButtonReady;

    public string Title => UILabels.TutorialSettingsTitle;

    public string Description => UILabels.TutorialSettingsDescription;

    public Image Image => FileResources.TutorialSettings;

    public ITutorialPage PreviousPage { get; set; }

    /// <summary>
    /// Null here marks the end of the tutorial chain.
    /// </summary>
    public ITutorialPage NextPage => null;
}
