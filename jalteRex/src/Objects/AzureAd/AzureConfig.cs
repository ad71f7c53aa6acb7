/*
 * Fetches the Azure AD sign-in settings from the server's REST endpoint and turns them into an
 * AzureConfig. GetConfig blocks until the load finishes. The load throws AzureException when the
 * status is not a success or when Azure login is disabled, so any config that is returned has
 * AzureEnabled set to true.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace jalteRex.Objects.AzureAd
{
    internal class AzureConfig
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private const string AZURE_CONFIG_RESOURCE = "/rest/v1.0/azure/config";

        private AzureConfig(bool azureEnabled, string clientId, string authority)
        {
            AzureEnabled = azureEnabled;
            ClientId = clientId;
            Authority = authority;
        }

        /// <summary>
        /// Task.Wait rethrows any failure, AzureException included, wrapped in an
        /// AggregateException.
        /// </summary>
        public static AzureConfig GetConfig(string serverConnection)
        {
            Task<AzureConfig> task = LoadConfigFromServer(serverConnection);
            task.Wait();
            return task.Result;
        }

        private static async Task<AzureConfig> LoadConfigFromServer(string serverConnection)
        {
            HttpClient client = new HttpClient();
            string url = serverConnection + AZURE_CONFIG_RESOURCE;
            Task<HttpResponseMessage> responseTask = client.GetAsync(url);
            responseTask.Wait();
            HttpResponseMessage response = responseTask.Result;
            if (!response.IsSuccessStatusCode)
            {
                string msg = "Failed getting config from server '" + response.StatusCode + "'";

                Logger.Warn(msg);

                throw new AzureException(msg);
            }
            string content = await response.Content.ReadAsStringAsync();
            JObject jsonObject = JObject.Parse(content);

            // Missing keys fall back to false or to empty strings instead of failing.
            bool azureEnabled = jsonObject["loginAzureEnabled"] != null ? (bool)jsonObject["loginAzureEnabled"] : false;
            string clientId = jsonObject["clientId"] != null ? (string)jsonObject["clientId"] : "";
            string authority = jsonObject["authority"] != null ? (string)jsonObject["authority"] : "";

            // A disabled result counts as a failure, so a response without loginAzureEnabled also
            // ends in AzureException.
            if (!azureEnabled)
            {
                string msg = "AzureConfig was retrieved, but azure is not enabled on '" + serverConnection + "'";

                Logger.Info(msg);

                throw new AzureException(msg);
            }

            return new AzureConfig(azureEnabled, clientId, authority);
        }

        public bool AzureEnabled { get; set; }
        public string ClientId { get; set; }
        public string Authority { get; set; }
    }
}
