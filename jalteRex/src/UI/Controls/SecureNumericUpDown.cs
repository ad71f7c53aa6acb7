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

        public SecureNumericUpDown(string tooSmallMessage, string tooBigMessage)
        {
            TooSmallMessage = tooSmallMessage;
            TooBigMessage = tooBigMessage;
        }

        public string TooBigMessage { get; set; }

        public string TooSmallMessage { get; set; }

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
            DortaRexExceptionService.MessageBoxService.Show(MessageType.Warning, enteredValue < Minimum ? TooSmallMessage : TooBigMessage);
            return true;
        }
    }
}
