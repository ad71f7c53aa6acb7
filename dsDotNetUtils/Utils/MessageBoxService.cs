/*
 * Shows a standard message box captioned with the application's product name. It picks icon and
 * buttons from the message type and returns the user's choice.
 */
using System.Windows.Forms;
using dsDotNetUtils.Constants.Messages;

namespace dsDotNetUtils.Utils.Message
{
    public interface IMessageService
    {
        DialogResult Show(MessageType type, string message);
    }

    public class MessageBoxService : IMessageService
    {
        public DialogResult Show(MessageType type, string message)
        {
            switch (type)
            {
                case MessageType.Warning:
                    return MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                case MessageType.Error:
                    return MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only YesNo offers two buttons, so only here does the result tell Yes from No.
                case MessageType.YesNo:
                    return MessageBox.Show(message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Information and any value not listed above fall here with a single OK button.
                default:
                    return MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
