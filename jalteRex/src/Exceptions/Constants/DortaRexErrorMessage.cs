/*
 * Raw error texts kept as literal display names, so GetDisplayValue returns them unchanged for
 * matching. NameResolutionFailure, ConnectFailure and RequestCanceled spell WebExceptionStatus
 * names, and most others are HTTP reason phrases.
 */
using System.ComponentModel.DataAnnotations;

namespace jalteRex.Exceptions.Constants
{
    /// <summary>
    /// Raw messages of the CMIS client and the server, as DortaRexErrorUtils compares them.
    /// </summary>
    public enum DortaRexErrorMessage
    {
        [Display(Name = "NameResolutionFailure")]
        NameResolutionFailure,
        [Display(Name = "ConnectFailure")]
        ConnectFailure,
        [Display(Name = "Internal Server Error")]
        ServerError,
        [Display(Name = "Service Unavailable")]
        ServiceTemporarilyUnavailable,
        [Display(Name = "Bad Gateway")]
        ProxyError,
        [Display(Name = "Forbidden")]
        MissingLoginVersion1,
        [Display(Name = "The user has not logged in to the server yet")]
        MissingLoginVersion2,
        [Display(Name = "Unauthorized")]
        WrongCredentials,
        [Display(Name = "RequestCanceled")]
        CancelUploading
    }
}
