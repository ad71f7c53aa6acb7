/*
 * Asks the server's REST API for the current user and returns the id field of the JSON reply. It
 * authenticates either with HTTP Basic from user name and password or with an access token in a
 * token header. Both overloads share one request routine.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace jalteRex.RestInterface
{
    public static class RestInterfaceUtils
    {
        private const string CURRENT_USER_RESOURCE = "/rest/v1.0/users/current";
        private const string TOKEN_HEADER = "token";

        public static string GetCurrentUserId(Uri server, string user, string password)
        {
            // Base64 of "user:password" in UTF-8, e.g. user a and password b give "Basic YTpi".
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            return GetCurrentUserIdWithHeader(server, HttpRequestHeader.Authorization.ToString(), "Basic " + credentials);
        }

        public static string GetCurrentUserId(Uri server, string accessToken)
        {
            return GetCurrentUserIdWithHeader(server, TOKEN_HEADER, accessToken);
        }

        /// <summary>
        /// A refused login or an unreachable server surfaces as WebException.
        /// </summary>
        private static string GetCurrentUserIdWithHeader(Uri server, string headerName, string headerValue)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers.Add(headerName, headerValue);
                var content = client.DownloadString(server.AbsoluteUri.TrimEnd('/') + CURRENT_USER_RESOURCE);
                // A reply without an id field gives null.
                return (string)JObject.Parse(content)["id"];
            }
        }
    }
}
