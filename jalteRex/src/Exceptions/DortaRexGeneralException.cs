/*
 * Wraps any exception and takes its error category from the wrapped one.
 */
using jalteRex.Exceptions.Constants;
using jalteRex.Exceptions.Utils;
using dsDotNetUtils.Constants.Messages;
using System;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexGeneralException : DortaRexExceptionBase
    {
        public DortaRexGeneralException(Exception thrownException) : base(thrownException) { }

        /// <summary>
        /// Classifies the inner exception through GetDortaRexError each time ErrorType is read;
        /// with no inner exception the result is Unknown.
        /// </summary>
        private DortaRexError GetErrorType()
        {
            var errorType = DortaRexError.Unknown;
            if (InnerException != null)
            {
                errorType = InnerException.GetDortaRexError();
            }

            return errorType;
        }

        public override DortaRexError ErrorType => GetErrorType();

        public override MessageType MessageType => MessageType.Information;
    }
}
