/*
 * Reports attachments whose names contain characters the CMIS repository rejects. The base class
 * receives the forbidden characters joined by commas and the affected file display names, one per
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteRex.General;
using dsDotNetUtils.Constants.Messages;
using jalteRex.Exceptions.Constants;


namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexInvalidCharacterException : DortaRexExceptionBase
    {
        public DortaRexInvalidCharacterException(List<string> invalidNamedFiles) : base(String.Join(", ", DortaRexAgreements.InvalidCharactersForCMIS), ConvertToString(invalidNamedFiles)) { }


        /// <summary>
        /// A null list makes Select throw ArgumentNullException before the base constructor runs.
        /// </summary>
        private static string ConvertToString(List<string> invalidNamedFiles)
        {
            var attachments = invalidNamedFiles.Select(DortaRexAgreements.GetDisplayNameOfAttachedFile).ToList();
            return String.Join(Environment.NewLine, attachments);
        }

        public override DortaRexError ErrorType => DortaRexError.InvalidCharacter;

        public override MessageType MessageType => MessageType.Error;
    }
}
