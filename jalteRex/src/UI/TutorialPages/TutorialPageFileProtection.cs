/*
 * Third tutorial page, about file protection; it sits between the add files page and the watch
 * files page.
 */
#region

using System.Drawing;
using jalteRex.Objects;
using jalteRex.Resources;

#endregion

namespace jalteRex.UI.TutorialPages;

internal class TutorialPageFileProtection : ITutorialPage
{
    public TutorialPageFileProtection(ITutorialPage previousPage)
    {
        PreviousPage = previousPage;
    }

    public string TextFirstButton => UILabels.ButtonBack;

    public string TextSecondButton => UILabels.ButtonNext;

    public string Title => UILabels.TutorialFileProtectionTitle;

    public string Description => UILabels.TutorialFileProtectionDescription;

    public Image Image => FileResources.TutorialFileProtection;

    public ITutorialPage PreviousPage { get; set; }

    /// <summary>
    /// A new next page is created on each read, linked back to this instance so back navigation
    /// returns to it.
    /// </summary>
    public ITutorialPage NextPage => new TutorialPageWatchFiles(this);
}
