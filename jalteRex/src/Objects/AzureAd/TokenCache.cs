/*
 * Persists MSAL's user token cache to a file in the user's application data folder, encrypted with
 * Windows DPAPI for the current user. MSAL calls BeforeAccessNotification to load the file into
 * the cache before each access. It calls AfterAccessNotification afterwards, which writes the
 * cache back only if it changed. A shared lock stops reads and writes of the file from overlapping
 * within this process.
 */
using Microsoft.Identity.Client;
using System.IO;
using System.Security.Cryptography;

namespace jalteRex.Objects.AzureAd
{
    internal class TokenCache
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public static readonly string CacheFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
            + Path.DirectorySeparatorChar + "dortaRex Outlook Add-In" + Path.DirectorySeparatorChar + ".msalcache.bin3";

        private static readonly object FileLock = new object();

        public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (FileLock)
            {
                // Passing false keeps the entries already in memory instead of clearing them
                // before loading.
                args.TokenCache.DeserializeMsalV3(GetData(), false);
            }
        }

        private static byte[] GetData()
        {
            if (File.Exists(CacheFilePath))
            {
                return ProtectedData.Unprotect(File.ReadAllBytes(CacheFilePath),
                                           null,
                                           DataProtectionScope.CurrentUser);
            }
            // With no file yet, an empty array is handed to DeserializeMsalV3.
            return new byte[] { };
        }

        public static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            if (args.HasStateChanged)
            {
                lock (FileLock)
                {
                    byte[] data = ProtectedData.Protect(args.TokenCache.SerializeMsalV3(),
                            null,
                            DataProtectionScope.CurrentUser);
                    // The folder has to exist already, because WriteAllBytes does not create it.
                    File.WriteAllBytes(CacheFilePath, data);
                }
            }
        }

        /// <summary>
        /// Must be called on a cache before MSAL uses it, or tokens stay in memory only.
        /// </summary>
        internal static void AddCacheEvents(ITokenCache tokenCache)
        {
            tokenCache.SetBeforeAccess(BeforeAccessNotification);
            tokenCache.SetAfterAccess(AfterAccessNotification);
        }
    }
}
