using System.Windows.Forms;
using jalteRex.Exceptions;
using dsDotNetUtils.Constants.Messages;

namespace jalteRex.UI.Controls
{
    /// <summary>
    /// A NumericUpDown that tells the user when a typed value is out of range, instead of silently
    /// setting the nearest limit; the value before stays.
    /// </summary>
    internal class SecureNumericUpDown : NumericUpDown
    {
        public SecureNumericUpDown()
        {
        }

        public SecureNumericUpDown(string toSmallMessage, string toBigMessage)
        {
            ToSmallMessage = toSmallMessage;
            ToBigMessage = toBigMessage;
        }

        public string ToBigMessage { get; set; }

        public string ToSmallMessage { get; set; }

        protected override void ValidateEditText()
        {
            if (RefuseOutOfRange())
                UpdateEditText();
            else
                base.ValidateEditText();
        }

        /// <summary>
        /// Mono takes the typed text in here when the control loses the focus.
        /// </summary>
        protected override void UpdateEditText()
        {
            RefuseOutOfRange();
            base.UpdateEditText();
        }

        private bool RefuseOutOfRange()
        {
            if (!UserEdit || !decimal.TryParse(Text, out var enteredValue) || (enteredValue >= Minimum && enteredValue <= Maximum)) return false;

            UserEdit = false;
            DortaRexExceptionService.MessageBoxService.Show(MessageType.Warning, enteredValue < Minimum ? ToSmallMessage : ToBigMessage);
            return true;
        }
    }
}
