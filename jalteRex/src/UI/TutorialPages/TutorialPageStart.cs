/*
 * First tutorial page: a welcome text with no image, a cancel button in place of back, and next
 * leading to the add files page.
 */
#region

using System.Drawing;
using jalteRex.Objects;
using jalteRex.Resources;

#endregion

namespace jalteRex.UI.TutorialPages;

internal class TutorialPageStart : ITutorialPage
{
    public string TextFirstButton => UILabels.ButtonCancel;

    public string TextSecondButton => UILabels.ButtonNext;

    public string Title => UILabels.TutorialWelcome;

    public string Description => UILabels.TutorialStart;

    public Image Image => null;

    /// <summary>
    /// The start page has no predecessor; reads always give null and the setter discards any value.
    /// </summary>
    public ITutorialPage PreviousPage
    {
        get => null;
        set { }
    }

    /// <summary>
    /// Starts the chain of pages, each linked back to the one that created it.
    /// </summary>
    public ITutorialPage NextPage => new TutorialPageAddFiles(this);
}
