/*
 * Reports attached files whose names collide. The file paths are joined into one format value that
 * lists each file's name and readable size. The base constructor then shows that value as an
 * information message and logs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteRex.Exceptions.Constants;
using jalteRex.Resources;
using jalteRex.General;
using dsDotNetUtils.Constants.Messages;

namespace jalteRex.Exceptions
{
    [Serializable]
    public sealed class DortaRexDoubleFileNameException : DortaRexExceptionBase
    {
        public DortaRexDoubleFileNameException(List<string> doubleFiles) : 
            base(ConvertToString(doubleFiles))
        { }

        /// <summary>
        /// Puts each display name on its own line, so two paths give two lines such as "a.pdf (…)".
        /// An empty list gives an empty string.
        /// </summary>
        private static string ConvertToString(List<string> doubleFiles)
        {
            
            var fileNames = doubleFiles.Select(DortaRexAgreements.GetDisplayNameOfAttachedFile).ToList();
            return string.Join(Environment.NewLine, fileNames);
        }

        public override DortaRexError ErrorType
        {
            get { return DortaRexError.DoubleFile; }
        }

        public override MessageType MessageType
        {
            get { return MessageType.Information; }
        }
    }
}
