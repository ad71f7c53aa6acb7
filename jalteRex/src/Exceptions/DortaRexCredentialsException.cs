/*
 * Wraps a caught exception as a credentials error. The base constructor shows a warning message
 * box and writes the log entries, and the caught exception is kept as InnerException for the log.
 */
using System;
using jalteRex.Exceptions.Constants;
using jalteRex.Resources;
using dsDotNetUtils.Constants.Messages;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexCredentialsException : DortaRexExceptionBase
    {
        public DortaRexCredentialsException(Exception thrownException) : base(thrownException)
        {}

        public override DortaRexError ErrorType
        {
            get { return DortaRexError.Credentials; }
        }

        public override MessageType MessageType
        {
            get { return MessageType.Warning; }
        }
    }
}
