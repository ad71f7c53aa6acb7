/*
 * Keeps one shared message service for showing messages, creating a MessageBoxService on first
 * read unless one was assigned.
 */
using dsDotNetUtils.Utils.Message;

namespace BranoLix.Exceptions
{
    public static class DortaRexExceptionService
    {
        private static IMessageService messageBoxService;

        public static IMessageService MessageBoxService
        {
            get { return messageBoxService ?? (messageBoxService = new MessageBoxService()); }
            // Assigning null makes the next read create a fresh MessageBoxService.
            set { messageBoxService = value; }
        }
    }
}
