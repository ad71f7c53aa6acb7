/*
 * Backs the Outlook backstage buttons. It opens a modal tutorial dialog, opens the add-in log in
 * Notepad, starts a feedback mail with that log attached, and shows modal connection and option
 * forms. The log viewer and the feedback mail both use one static log path, so they always refer
 * to the same file.
 */
using jalteRex.Resources;
using jalteRex.UI.Forms;
using jalteRex.UI.TutorialPages;
using System;
using System.Diagnostics;
using System.IO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace jalteRex.UI.RibbonFunctionality
{
    public class BackstageRibbonFunctionality
    {
        #region Constructors

        internal BackstageRibbonFunctionality() { }

        #endregion

        #region Constants

        private const string OPEN_LOG_PROGRAM = "notepad.exe";

        /// <summary>
        /// Built once per process from the roaming application data folder. Path.Combine gets an
        /// already concatenated string, so the separator comes from the literal.
        /// </summary>
        private static readonly string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dortaRex Outlook Add-In\\Log.txt");
        #endregion

        #region Functions

        /// <summary>
        ///     Method provides the functionality for the backstage button called backstageTutorialButton.
        /// </summary>
        public static void OpenTutorial()
        {
            var tutorialForm = new TutorialBaseForm(new TutorialPageStart()) { Text = UILabels.TitleTabDortaRex };
            tutorialForm.ShowDialog();
        }

        /// <summary>
        ///     Method provides the functionality for the backstage button called backstageOpenLogButton.
        /// </summary>
        public static void OpenLog()
        {
            // The path is wrapped in quotes so that a folder name with spaces reaches Notepad as
            // one argument.
            Process.Start(OPEN_LOG_PROGRAM, "\"" + LogPath + "\"");
        }

        public static void CreateFeedbackMail(ThisAddIn parentAddIn)
        {
            var item = (Outlook.MailItem) parentAddIn.Application.CreateItem(Outlook.OlItemType.olMailItem);
            item.Subject = UILabels.MailFeedbackSubject;
            item.To = UILabels.MailFeedbackTo;
            // The log file is attached at this point, so it must exist. Display then opens the
            // mail without blocking, for the user to edit and send.
            item.Attachments.Add(LogPath);

            item.Display();
        }



        internal void ChangeServer()
        {
            var connectionForm = new ConnectionForm();
            
            connectionForm.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // once the dialog returns.
            connectionForm.Dispose();
        }

        internal void ChangeOptions()
        {
            var optionsForm = new OptionForm();
            
            optionsForm.ShowDialog();
            optionsForm.Dispose();
        }

        #endregion
    }
}
