/*
 * Copies settings field by field from the older storage singletons (AddInSettingStorage,
 * ProxySettingStorage) into the current ones (Config, ProxyCredentials).
 */
using System;
using NLog;
using jalteRex.Objects;
using BranoLix.Proxy;
using dsDotNetUtils.Utils.General;

namespace jalteRex.Utils.Objects
{
    static class MigrationUtils
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Methods

        public static void MigrateAddInSettings()
        {
            Config.Instance.Username = AddInSettingStorage.Instance.Username;

            // The stored password goes through a CryptoUtils call before it reaches Config.
            Config.Instance.Password = CryptoUtils.Deobfuscate(AddInSettingStorage.Instance.Password);

            // new Uri throws on a null or malformed stored server string, which aborts the
            // migration before FirstUse is cleared.
            Config.Instance.Server = new Uri(AddInSettingStorage.Instance.Server);

            // The validity period is reset to 7 days; no old value is carried over.
            Config.Instance.ValidUntilDays = 7;

            string folderNameOfAttachments = AddInSettingStorage.Instance.AttachmentFolder;

            //the folder has to be named without a leading "."
            if (folderNameOfAttachments.StartsWith(".")) { folderNameOfAttachments = folderNameOfAttachments.Substring(1); }

            Config.Instance.SetFolderNameOfAttachments(folderNameOfAttachments);
            // FirstUse is set last, so a failure in any earlier step leaves it as it was.
            Config.Instance.FirstUse = false;

            Logger.Trace("Username" + Config.Instance.Username);
        }

        /// <summary>
        /// Migrates the proxy data from the prior saved proxy data storage to the current one
        /// </summary>
        public static void MigrateProxySettings()
        {
            ProxyCredentials.Instance.ProxyUserName = ProxySettingStorage.Instance.ProxyUserName;
            ProxyCredentials.Instance.ProxyPassword = ProxySettingStorage.Instance.ProxyPassword;
            ProxyCredentials.Instance.ProxyAddress = ProxySettingStorage.Instance.ProxyAddress;
            ProxyCredentials.Instance.ProxyPort = ProxySettingStorage.Instance.ProxyPort;
            ProxyCredentials.Instance.ProxyEnabled = ProxySettingStorage.Instance.ProxyEnabled;
            ProxyCredentials.Instance.ProxyAutoDetect = ProxySettingStorage.Instance.ProxyAutoDetect;
        }

        #endregion
    }
}
