/*
 * Base for the add-in's error exceptions. Constructing one at once shows its localized message
 * through the shared message service and writes log entries, so creating it reports the error even
 * if it is never thrown. Subclasses override ErrorType and MessageType. Message is rebuilt on
 * every read from ErrorType's localized display value, filled in with FormatValues.
 */
using System;
using jalteRex.Exceptions.Constants;
using jalteRex.Resources;
using dsDotNetUtils.Constants.Messages;
using dsDotNetUtils.Constants.Utils;

namespace jalteRex.Exceptions
{
    public class DortaRexExceptionBase : Exception
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public virtual DortaRexError ErrorType { get; set; }

        public virtual MessageType MessageType { get; set; }

        public override string Message => EnumUtils.GetLocalizedDisplayValue(ErrorType, FormatValues);

        public object[] FormatValues { get; }

        public DortaRexExceptionBase(params object[] formatValues):this(null, formatValues) { }

        public DortaRexExceptionBase(Exception thrownException):this(thrownException, new object[0]) {}

        /// <summary>
        /// FormatValues has to be set before ShowMessage and Log, because both read Message and
        /// Message formats with these values. The virtual calls run before any subclass constructor
        /// body does.
        /// </summary>
        public DortaRexExceptionBase(Exception thrownException, params object[] formatValues):base(string.Empty, thrownException)
        {
            
            FormatValues = formatValues;

            ShowMessage();

            Log();
        }


        protected virtual void ShowMessage()
        {
            if (!string.IsNullOrEmpty(Message))
            {
                DortaRexExceptionService.MessageBoxService.Show(MessageType, Message);
            }
        }

        protected virtual void Log()
        {
            // Only Unknown errors are logged at Error level; every other error type goes to Info.
            if (ErrorType == DortaRexError.Unknown)
            {
                Logger.Error(InnerException, LogMessages.Exception, GetType().Name);
            }
            else
            {
                Logger.Info(InnerException, LogMessages.Exception, GetType().Name);
            }

            Logger.Info(LogMessages.ExceptionErrorType, ErrorType);
            Logger.Info(LogMessages.ExceptionMessageType, MessageType);
            Logger.Info(LogMessages.ExceptionMessage, Message);
            Logger.Info(InnerException, LogMessages.ExceptionInner);
        }
    }
}
