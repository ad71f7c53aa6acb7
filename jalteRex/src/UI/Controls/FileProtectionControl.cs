/*
 * A user control that gathers a file's protection options: an optional password and a validity
 * period in days. The day spinner accepts 1 to 365 and starts at 7. Callers are expected to call
 * IsValid first, which warns and logs for each failed check. They then call CreateSettings, which
 * copies the check box state, the password (only when the box is checked) and the day count into a
 * new FileProtectionSettings.
 */
using jalteRex.Exceptions;
using jalteRex.Objects;
using jalteRex.Resources;
using NLog;

using System;
using System.Windows.Forms;

namespace jalteRex.UI.Controls
{
    internal partial class FileProtectionControl : UserControl
    {
        private static readonly Logger ClassLogger =
          LogManager.GetCurrentClassLogger();

        public FileProtectionControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the controls it labels are created
            // there.
            SetLabelTexts();
        }


        public String Password
        {
            get { return tbPassword.Text; }
        }

        public Boolean UsePassword
        {
            get { return cbPassword.Checked; }
        }

        public Int32 ValidUntilDays
        {
            // decimal.ToInt32 drops any fraction toward zero, so 7.9 becomes 7.
            get { return decimal.ToInt32(numValidDate.Value); }
        }


        /// <summary>
        /// Both checks always run, so the user can see two warnings in a row; the result is false
        /// if either fails.
        /// </summary>
        public bool IsValid()
        {
            var result = true;
            if (!IsEnteredPasswordValid())
            {
                result = false;
                DortaRexExceptionService.MessageBoxService.
                  Show(dsDotNetUtils.Constants.Messages.MessageType.Warning, String.Format(Messages.EnterPasswort, UILabels.CheckBoxPassword));
                ClassLogger.Info(LogMessages.FileProtectionControlInvalidPassword, UsePassword);
            }
            if (!IsEnteredValidUntilDaysValid())
            {
                result = false;
                DortaRexExceptionService.MessageBoxService.
                  Show(dsDotNetUtils.Constants.Messages.MessageType.Warning, String.Format(Messages.EnterValidUntilDays));
                ClassLogger.Info(LogMessages.FileProtectionControlInvalidValidUntilDays, numValidDate.Text);
            }
            return result;
        }

        public FileProtectionSettings CreateSettings()
        {
            var protectionSettings = new FileProtectionSettings();
            SetPasswordProtection(protectionSettings);
            SetExpirationDate(protectionSettings);
            return protectionSettings;
        }


        /// <summary>
        /// This keeps the password box enabled only while the box is checked.
        /// </summary>
        private void cbPassword_CheckedChanged(object sender, EventArgs e)
        {
            tbPassword.Enabled = cbPassword.Checked;
        }

        private void SetLabelTexts()
        {
            gbProtectFile.Text = UILabels.TitleFileProtection;
            cbPassword.Text = UILabels.CheckBoxPassword;
            lblValidUntilDays.Text = UILabels.LabelValidUntilDays;
            lblDays.Text = UILabels.LabelDays;
        }

        private bool IsEnteredPasswordValid()
        {
            // An unchecked box passes whatever the text holds; a checked box needs at least one
            // character, and whitespace counts.
            return !UsePassword || !String.IsNullOrEmpty(Password);
        }

        private bool IsEnteredValidUntilDaysValid()
        {
            // This tests the shown text rather than Value, so a cleared field is caught.
            return !String.IsNullOrEmpty(numValidDate.Text);
        }

        private void SetPasswordProtection(FileProtectionSettings protectionSettings)
        {
            protectionSettings.UsePassword = UsePassword;
            // When the box is unchecked, text left in the password box is not carried into the
            // settings.
            if (protectionSettings.UsePassword)
            {
                protectionSettings.Password = Password;
            }
        }

        private void SetExpirationDate(FileProtectionSettings protectionSettings)
        {
            protectionSettings.ValidUntilDays = ValidUntilDays;
        }

        private void GbProtectFile_Enter(object sender, EventArgs e)
        {

        }
        public decimal NumValidUntilDays
        {
            get => numValidDate.Value;
            set => numValidDate.Value = value;
        }
    }
}
