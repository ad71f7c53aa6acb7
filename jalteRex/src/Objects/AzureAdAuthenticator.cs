/*
 * Signs a user in through MSAL and trades the access token for a server session id that opens a
 * CMIS connection. GetToken tries the token cache silently when an account is cached. It falls
 * back to an account picker when no account is cached or the cache demands user interaction.
 * getSessionIdFromToken posts the token to the server's session resource and decodes the id it
 * returns. The public methods chain these two steps, then check the CMIS AtomPub endpoint, open a
 * session on it, or return the raw token.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using jalteRex.DotCMIS;
using jalteRex.Objects.AzureAd;
using Microsoft.Identity.Client;
using NLog;
using DotCMIS.Client;
using Properties = jalteRex.Properties;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace jalteRex.Objects
{
    class AzureAdAuthenticator
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Base URL of the server; the CMIS path and the session resource are both appended with a
        /// leading slash, and it also keys the MSAL client lookup.
        /// </summary>
        string serverConnection;

        public AzureAdAuthenticator(string serverConnection)
        {
            this.serverConnection = serverConnection;
        }

        /// <summary>
        /// Fixed marker handed to SessionUtils together with the decoded session id for every CMIS
        /// connection made here.
        /// </summary>
        public const string SESSIONID_LOGIN_TOKEN = "&%dsIamSessionId%&";

        private const string USERSESSION_WITH_TOKEN_RESOURCE = "/rest/v2.0/usersessionsWithToken";


        public async Task<string> GetUsername()
        {
            AuthenticationResult result = await GetToken();
            string sessionId = await getSessionIdFromToken(result.AccessToken);


            // The name is returned only after the connection check completes.
            SessionUtils.CheckConnection(
                new Uri(serverConnection + "/cmis/atom11/"),
                SESSIONID_LOGIN_TOKEN, sessionId, Properties.Settings.Default.RepositoryId);
            return result.Account.Username;
        }

        public async Task<ISession> GetCmisSession()
        {
            var result = await GetToken();
            Logger.Info("Got Token for: '" + result.Account.Username + "'");
            string sessionId = await getSessionIdFromToken(result.AccessToken);

            return SessionUtils.CreateSession(
                new Uri(serverConnection + "/cmis/atom11/"),
                SESSIONID_LOGIN_TOKEN, sessionId, Properties.Settings.Default.RepositoryId, true);
        }

        public async Task<string> GetAccessTokenString()
        {

            AuthenticationResult result = await GetToken();
            Logger.Info("Got Token for: '" + result.Account.Username + "'");
            return result.AccessToken;
        }

        /// <summary>
        /// Posts an empty body with the access token in a "token" header, and a non-success status
        /// throws through EnsureSuccessStatusCode. The "sessionId" field is Base64 text decoded as
        /// UTF-8, so "YWJj" becomes "abc".
        /// </summary>
        private async Task<string> getSessionIdFromToken(string accessToken)
        {
            HttpClient httpClient = new HttpClient();
            string url = serverConnection + USERSESSION_WITH_TOKEN_RESOURCE;
            httpClient.DefaultRequestHeaders.Add("token", accessToken);

            HttpResponseMessage response = await httpClient.PostAsync(url, null);
            response.EnsureSuccessStatusCode();
            string content = await response.Content.ReadAsStringAsync();
            JObject jsonObject = JObject.Parse(content);
            string sessionId = (string)jsonObject["sessionId"];
            var data = Convert.FromBase64String(sessionId);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Asks for the "user.read" scope. Only MsalUiRequiredException from the silent attempt
        /// leads to the interactive one; any other failure there propagates.
        /// </summary>
        async Task<AuthenticationResult> GetToken()
        {
            IPublicClientApplication app = MsalClientProvider.GetInstance(serverConnection).PublicClientApp;
            string[] scopes = { "user.read" };
            var accounts = await app.GetAccountsAsync();
            if (accounts.Any())
            {
                try
                {
                    return await AcquireSilent(app, scopes, accounts);
                }
                catch (MsalUiRequiredException e)
                {
                    Logger.Trace(e, "Could not acquire token silently. Trying interactive");
                    return await AcquireInteractive(app, scopes, accounts);
                }
            }
            else
            {
                return await AcquireInteractive(app, scopes, accounts);
            }
        }

        private static async Task<AuthenticationResult> AcquireInteractive(IPublicClientApplication app, string[] scopes, System.Collections.Generic.IEnumerable<IAccount> accounts)
        {
            try
            {
                // Hints the first cached account, or none when the cache is empty, but still
                // prompts the user to pick an account.
                return await app.AcquireTokenInteractive(scopes).WithAccount(accounts.FirstOrDefault()).WithPrompt(Microsoft.Identity.Client.Prompt.SelectAccount).ExecuteAsync();
            }
            catch (Exception e)
            {
                // Any failure is logged and becomes a null result instead of an exception.
                Logger.Error(e, "Could not acquire token interactively");
            }
            return null;
        }

        private static async Task<AuthenticationResult> AcquireSilent(IPublicClientApplication app, string[] scopes, System.Collections.Generic.IEnumerable<IAccount> accounts)
        {
            // Uses only the first cached account, so other cached accounts are never tried
            // silently.
            return await app.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).ExecuteAsync();
        }
    }
}
