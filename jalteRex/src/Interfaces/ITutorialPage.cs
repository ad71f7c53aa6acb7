using System.Drawing;

namespace jalteRex.Objects
{
    /// <summary>
    /// One page of the tutorial; the pages form a chain through PreviousPage and NextPage.
    /// </summary>
    public interface ITutorialPage
    {
        string TextFirstButton { get; }

        string TextSecondButton { get; }

        string Title { get; }

        string Description { get; }

        Image Image { get; }

        ITutorialPage PreviousPage { get; set; }

        ITutorialPage NextPage { get; }
    }
}
