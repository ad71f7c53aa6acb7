/*
 * Kinds of message that MessageBoxService maps to icons and buttons.
 */
namespace dsDotNetUtils.Constants.Messages
{
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        YesNo
    }
}
