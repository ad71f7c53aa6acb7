/*
 * Fourth tutorial page, about watching files; it follows the file protection page and leads to the
 * settings page.
 */
#region

using System.Drawing;
using jalteRex.Objects;
using jalteRex.Resources;

#endregion

namespace jalteRex.UI.TutorialPages;

internal class TutorialPageWatchFiles : ITutorialPage
{
    public TutorialPageWatchFiles(ITutorialPage previousPage)
    {
        PreviousPage = previousPage;
    }

    public string TextFirstButton => UILabels.ButtonBack;

    public string TextSecondButton => UILabels.ButtonNext;

    public string Title => UILabels.TutorialWatchFilesTitle;

    public string Description => UILabels.TutorialWatchFilesDescription;

    public Image Image => FileResources.TutorialWatchFiles;

    public ITutorialPage PreviousPage { get; set; }

    /// <summary>
    /// Each read makes a new settings page that holds this instance as its previous page.
    /// </summary>
    public ITutorialPage NextPage => new TutorialPageSettings(this);
}
