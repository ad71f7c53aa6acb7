/*
 * Signals a failed or disabled Azure configuration lookup.
 */
using System;

namespace jalteRex.Objects.AzureAd
{
    internal class AzureException : Exception
    {
        public AzureException(string message) : base(message)
        {
        }
    }
}
