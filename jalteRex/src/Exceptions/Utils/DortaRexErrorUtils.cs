/*
 * Maps exceptions to DortaRexError categories. GetDortaRexError switches on the exception's
 * runtime type name, then the helpers compare the message with known texts. Anything that matches
 * nothing is Unknown, and so is a subclass of a listed type, because its own type name differs.
 */
using jalteRex.Exceptions.Constants;
using DotCMIS.Exceptions;
using dsDotNetUtils.Constants.Utils;
using System;

namespace jalteRex.Exceptions.Utils
{
    public static class DortaRexErrorUtils
    {
        /// <summary>
        /// Runtime type name of generic COM wrappers; when it appears in a cast failure message,
        /// the error is classed as an Outlook version problem.
        /// </summary>
        private const string COM_OBJECT = "System.__ComObject";

        public static DortaRexError GetDortaRexError(this Exception ex)
        {
            var currentErrorType = DortaRexError.Unknown;
            // Names are compared without namespace, so the helpers check the real type again with
            // is.
            switch (ex.GetType().Name)
            {
                case nameof(CmisPermissionDeniedException):
                    currentErrorType = GetDortaRexErrorOfCmisPermissionDeniedException(ex);
                    break;
                case nameof(CmisRuntimeException):
                    currentErrorType = GetDortaRexErrorOfCmisRuntimeException(ex);
                    break;
                case nameof(CmisConnectionException):
                    currentErrorType = GetDortaRexErrorOfCmisConnectionException(ex);
                    break;
                case nameof(InvalidCastException):
                    if (ex.Message.Contains(COM_OBJECT))
                    {
                        currentErrorType = DortaRexError.OutlookVersionProblem;
                    }
                    break;
                // Matched by name as a string, so every WebException maps to RestApiError.
                case "WebException":
                    currentErrorType = DortaRexError.RestApiError;
                    break;
            }
            return currentErrorType;
        }

        /// <summary>
        /// Each message must equal a display text exactly; a message with extra text after the
        /// proxy error text stays Unknown.
        /// </summary>
        private static DortaRexError GetDortaRexErrorOfCmisRuntimeException(Exception ex)
        {
            var error = DortaRexError.Unknown;
            if (ex is CmisRuntimeException)
            {
                if (ex.Message == DortaRexErrorMessage.NameResolutionFailure.GetDisplayValue() ||
                    ex.Message == DortaRexErrorMessage.ConnectFailure.GetDisplayValue())
                {
                    error = DortaRexError.Connection;
                }
                else if (ex.Message == DortaRexErrorMessage.ServerError.GetDisplayValue())
                {
                    error = DortaRexError.ServerFull;
                }
                else if (ex.Message == DortaRexErrorMessage.ServiceTemporarilyUnavailable.GetDisplayValue())
                {
                    error = DortaRexError.ServiceTemporarilyUnavailable;
                }
                else if (ex.Message == DortaRexErrorMessage.ProxyError.GetDisplayValue())
                {
                    error = DortaRexError.ProxyError;
                }
            }

            return error;
        }

        /// <summary>
        /// Both missing-login message variants map to LoginFirstTime, and the wrong-credentials
        /// text maps to Credentials.
        /// </summary>
        private static DortaRexError GetDortaRexErrorOfCmisPermissionDeniedException(Exception ex)
        {
            var error = DortaRexError.Unknown;
            if (ex is CmisPermissionDeniedException)
            {
                if (ex.Message == DortaRexErrorMessage.MissingLoginVersion1.GetDisplayValue() ||
                    ex.Message == DortaRexErrorMessage.MissingLoginVersion2.GetDisplayValue())
                {
                    error = DortaRexError.LoginFirstTime;
                }
                else if (ex.Message == DortaRexErrorMessage.WrongCredentials.GetDisplayValue())
                {
                    error = DortaRexError.Credentials;
                }
            }

            return error;
        }

        private static DortaRexError GetDortaRexErrorOfCmisConnectionException(Exception ex)
        {
            var error = DortaRexError.Unknown;
            if (ex is CmisConnectionException)
            {
                // Only a prefix is compared here: a message starting with the cancel text maps to
                // UploadCanceled, and any other message counts as a connection error.
                error = ex.Message.StartsWith(DortaRexErrorMessage.CancelUploading.GetDisplayValue()) ? DortaRexError.UploadCanceled : DortaRexError.Connection;
            }

            return error;
        }
    }
}
