/*
 * Keeps one MSAL public client application for the current server. The instance is rebuilt
 * whenever a different server connection is requested: that server's Azure configuration is loaded
 * and the file-backed token cache is attached. The client app is held in a static field, so
 * instances handed out earlier also see the new app.
 */
using Microsoft.Identity.Client;

namespace jalteRex.Objects.AzureAd
{
    internal class MsalClientProvider
    {
        private static IPublicClientApplication clientApp;
        private static MsalClientProvider instance;
        private static string currentServerConnection;

        private MsalClientProvider(string serverConnection)
        {
            AzureConfig config = AzureConfig.GetConfig(serverConnection);

            clientApp = PublicClientApplicationBuilder.Create(config.ClientId)
                                                      .WithAuthority(config.Authority, true)
                                                      .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                                      .Build();

            TokenCache.AddCacheEvents(clientApp.UserTokenCache);
        }

        public static MsalClientProvider GetInstance(string serverConnection)
        {
            // The strings are compared exactly, so the same server written another way, such as
            // with a trailing slash, builds a new client. A null serverConnection throws here.
            if (instance == null || !serverConnection.Equals(currentServerConnection))
            {
                instance = new MsalClientProvider(serverConnection);
                // This is set only after the constructor succeeds, so a failed config load keeps
                // the previous instance and server.
                currentServerConnection = serverConnection;
            }

            return instance;
        }

        public IPublicClientApplication PublicClientApp
        {
            get { return clientApp; }
        }
    }
}
