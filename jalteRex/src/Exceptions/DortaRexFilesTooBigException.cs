/*
 * Reports attached files that exceed the per-file size limit. The paths become a newline-separated
 * list of names with readable sizes. That list and MAX_GB_SIZE_TO_SEND (10) are the format values
 * of the localized message, which the base constructor shows as information and logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteRex.Exceptions.Constants;
using jalteRex.Resources;
using jalteRex.General;
using dsDotNetUtils.Constants.Messages;
using dsDotNetUtils.Constants.Utils;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexFilesTooBigException : DortaRexExceptionBase
    {
        public DortaRexFilesTooBigException(List<string> tooBigFiles) : 
            base(ConvertToString(tooBigFiles), DortaRexAgreements.MAX_GB_SIZE_TO_SEND) { }

        private static string ConvertToString(List<string> tooBigFiles)
        {
            var fileNames = tooBigFiles.Select(DortaRexAgreements.GetDisplayNameOfAttachedFile).ToList();
            return string.Join(Environment.NewLine, fileNames);
        }

        public override DortaRexError ErrorType
        {
            get { return DortaRexError.FilesTooBig; }
        }

        public override MessageType MessageType
        {
            get { return MessageType.Information; }
        }
    }
}
