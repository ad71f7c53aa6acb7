/*
 * Error kinds whose display names are keys into the Messages resources. DisplayAttribute.GetName
 * with a ResourceType reads the static property of that name for the localized text.
 * EnumUtils.GetLocalizedDisplayValue then fills that text's placeholders through string.Format.
 */
using System.ComponentModel.DataAnnotations;
using jalteRex.Resources;

namespace jalteRex.Exceptions.Constants
{
    /// <summary>
    /// Kinds of errors the add-in tells the user about; each message is a format string filled with
    /// the exception's format values.
    /// </summary>
    public enum DortaRexError
    {
        /// <summary>
        /// Unknown is the first member, so it is the enum's default value 0. The nameof keys tie
        /// each attribute to an existing Messages property at compile time.
        /// </summary>
        [Display(Name = nameof(Messages.ErrorUnknown), ResourceType = typeof(Messages))]
        Unknown,

        [Display(Name = nameof(Messages.ErrorCredentials), ResourceType = typeof(Messages))]
        Credentials,

        [Display(Name = nameof(Messages.ErrorDoubleFile), ResourceType = typeof(Messages))]
        DoubleFile,

        [Display(Name = nameof(Messages.ErrorFilesTooBig), ResourceType = typeof(Messages))]
        FilesTooBig,

        [Display(Name = nameof(Messages.ErrorFilesTotalTooBig), ResourceType = typeof(Messages))]
        FilesTotalTooBig,

        [Display(Name = nameof(Messages.ErrorInvalidCharacter), ResourceType = typeof(Messages))]
        InvalidCharacter,

        [Display(Name = nameof(Messages.ErrorSettingsLocked), ResourceType = typeof(Messages))]
        SettingsLocked,

        [Display(Name = nameof(Messages.ErrorServerFull), ResourceType = typeof(Messages))]
        ServerFull,

        [Display(Name = nameof(Messages.ErrorConnection), ResourceType = typeof(Messages))]
        Connection,

        [Display(Name = nameof(Messages.ErrorServiceTemporarilyUnavailable), ResourceType = typeof(Messages))]
        ServiceTemporarilyUnavailable,

        [Display(Name = nameof(Messages.ErrorProxyError), ResourceType = typeof(Messages))]
        ProxyError,

        [Display(Name = nameof(Messages.ErrorLoginFirstTime), ResourceType = typeof(Messages))]
        LoginFirstTime,

        [Display(Name = nameof(Messages.ErrorUploadCanceled), ResourceType = typeof(Messages))]
        UploadCanceled,

        [Display(Name = nameof(Messages.ErrorOutlookVersionProblem), ResourceType = typeof(Messages))]
        OutlookVersionProblem,

        /// <summary>
        /// A new member needs a matching public static property on Messages, otherwise GetName
        /// throws InvalidOperationException when the text is looked up.
        /// </summary>
        [Display(Name = nameof(Messages.ErrorRestApiError), ResourceType = typeof(Messages))]
        RestApiError
    }
}
