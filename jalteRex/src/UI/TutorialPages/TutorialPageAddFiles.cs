/*
 * Second tutorial page, about adding files; it follows the start page and leads to the file
 * protection page, with back and next buttons.
 */
#region

using System.Drawing;
using jalteRex.Objects;
using jalteRex.Resources;

#endregion

namespace jalteRex.UI.TutorialPages;

internal class TutorialPageAddFiles : ITutorialPage
{
    public TutorialPageAddFiles(ITutorialPage previousPage)
    {
        PreviousPage = previousPage;
    }

    public string TextFirstButton => UILabels.ButtonBack;

    public string TextSecondButton => UILabels.ButtonNext;

    public string Title => UILabels.TutorialAddFilesTitle;

    public string Description => UILabels.TutorialAddFilesDescription;

    public Image Image => FileResources.TutorialAddFiles;

    public ITutorialPage PreviousPage { get; set; }

    /// <summary>
    /// Each read builds a new page that holds this instance as its previous page, so going back
    /// returns here.
    /// </summary>
    public ITutorialPage NextPage => new TutorialPageFileProtection(this);
}
