/*
 * Reports that the attachments together exceed the total limit. MAX_GB_SIZE_TO_SEND_TOTAL (20) is
 * the only format value, and the base constructor shows the message as information and logs it.
 */
using System;
using jalteRex.Exceptions.Constants;
using jalteRex.Resources;
using jalteRex.General;
using dsDotNetUtils.Constants.Messages;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexFilesTotalTooBigException : DortaRexExceptionBase
    {
        public DortaRexFilesTotalTooBigException() :
            base(DortaRexAgreements.MAX_GB_SIZE_TO_SEND_TOTAL) { }
        
        public override DortaRexError ErrorType
        {
            get { return DortaRexError.FilesTotalTooBig; }
        }

        public override MessageType MessageType
        {
            get { return MessageType.Information; }
        }
    }
}
