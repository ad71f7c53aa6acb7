/*
 * Port ceiling plus two anchored patterns that test whether a whole string is a dotted IPv4
 * address or a hostname.
 */
using System.Text.RegularExpressions;

namespace BranoLix.Proxy
{
    public static class ProxyUtils
    {
        public const int MAX_PORTNUMBER = 65535;

        public static readonly Regex ValidIpAddressRegex =
            new Regex(
                "^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");

        public static readonly Regex ValidHostnameRegex =
            new Regex(
                "^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\\-]*[A-Za-z0-9])$");
    }
}
