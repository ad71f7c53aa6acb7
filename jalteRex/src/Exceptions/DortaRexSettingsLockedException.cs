/*
 * Wraps an exception as the SettingsLocked category with an Information message type.
 */
using jalteRex.Exceptions.Constants;
using dsDotNetUtils.Constants.Messages;
using System;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexSettingsLockedException : DortaRexExceptionBase
    {
        public DortaRexSettingsLockedException(Exception thrownException) : base(thrownException) { }

        public override DortaRexError ErrorType => DortaRexError.SettingsLocked;

        public override MessageType MessageType => MessageType.Information;
    }
}
