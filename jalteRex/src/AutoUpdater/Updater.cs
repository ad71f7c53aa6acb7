/*
 * Checks a remote XML document for a newer add-in version, asks the user through a Yes/No message
 * box, and on Yes downloads an installer into the user's roaming application-data folder and
 * starts it. CheckForUpdate drives the flow. GetDownloadUrl fetches and parses the XML, stores the
 * advertised version in _updateVersion as a side effect, and returns an empty string when there is
 * no newer version or anything fails. The constructor fixes the local paths and the running
 * version once. Download or launch errors in Update are logged and rethrown to the caller of
 * CheckForUpdate.
 */
using jalteRex.Objects;
using jalteRex.Utils.Objects;
using dsDotNetUtils.Utils.General;
using NLog;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Xml;
using jalteRex.Exceptions;
using jalteRex.Resources;
using dsDotNetUtils.Constants.Messages;

namespace jalteRex.AutoUpdater
{
    class Updater
    {
        #region Constants

        private const string PRODUCT_NAME = "dortaRex Outlook Add-In";

        // Names for the update process
        private const string UPDATE_FOLDER = "Update";
        private const string UPDATE_FILE = "/update.exe";

        // Xml structure and tags for the update process
        private const string UPDATE_XML_BASE_STRUCTURE = "/dortaRex/updateInfo";
        private const string UPDATE_XML_VERSION_TAG = "/currentVersionOutlookAddin";
        private const string UPDATE_XML_DOWNLOAD_URL_TAG = "/downloadUrlOutlookAddin";

        #endregion

        #region Fields

        private readonly string _dortaRexRoamingPath;
        private readonly string _dortaRexUpdatePath;
        private readonly string _dortaRexUpdateFilePath;

        private readonly string _currentVersion;
        private string _updateVersion;

        private static readonly NLog.Logger ClassLogger = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        public Updater()
        {
            // The assembly version is passed through ToVersionStringUnified with 3 before it is
            // stored. The result must still parse as System.Version, because CompareVersions feeds
            // it to the Version constructor.
            _currentVersion = (Assembly.GetExecutingAssembly().GetName().Version.ToString()).ToVersionStringUnified(3);

            // Assigning ServicePointManager.SecurityProtocol is process-wide, so it also applies
            // to every later WebClient connection made elsewhere in the add-in, not just the
            // update calls.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            _dortaRexRoamingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PRODUCT_NAME);
            _dortaRexUpdatePath = Path.Combine(_dortaRexRoamingPath, UPDATE_FOLDER);
            // This is plain concatenation, not Path.Combine: the Update folder path followed by
            // UPDATE_FILE, which already carries its leading separator.
            _dortaRexUpdateFilePath = _dortaRexUpdatePath + UPDATE_FILE;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Updates the add-in from a xml resource provided by us if it's available
        /// </summary>
        public void CheckForUpdate()
        {            
            // GetDownloadUrl must run before the message is built, because it is what fills
            // _updateVersion. An empty result covers both "up to date" and "check failed".
            string updateUrl = GetDownloadUrl();

            // Is an update available?
            if (!string.IsNullOrEmpty(updateUrl))
            {
                string messageText = string.Format(CultureInfo.CurrentCulture, Messages.UpdateAvailable, _updateVersion, _currentVersion);
                var result = Exceptions.DortaRexExceptionService.MessageBoxService.Show(MessageType.YesNo, messageText);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    // Exceptions from Update are not caught here and propagate to whoever called
                    // CheckForUpdate.
                    Update(updateUrl);
                }
            }
        }

        /// <summary>
        /// Executes the update automated
        /// </summary>
        private void Update(string downloadUrl)
        {
            ClassLogger.Debug(LogMessages.DownloadUpdate);

            try
            {
                if (!Directory.Exists(_dortaRexUpdatePath))
                {
                    Directory.CreateDirectory(_dortaRexUpdatePath);
                }

                using (WebClient client = new WebClient())
                {
                    // The download goes to the same fixed path each time, so it overwrites an
                    // installer left by an earlier run.
                    client.DownloadFile(downloadUrl, _dortaRexUpdateFilePath);
                }

                ClassLogger.Debug(LogMessages.UpdateDownloadFinished);

                Process exe = new Process();
                exe.StartInfo.FileName = _dortaRexUpdateFilePath;
                // Start returns without waiting for the installer, and Dispose only frees the
                // Process handle, so the UpdateFinished log means "launched", not "installed".
                exe.Start();
                exe.Dispose();

                ClassLogger.Debug(LogMessages.UpdateFinished);
            }
            catch (Exception e)
            {
                ClassLogger.Debug(LogMessages.UpdateException + e);
                throw;
            }
        }

        /// <summary>
        /// Checks if there is a new version of the add-in and returns the download url
        /// </summary>
        /// <returns> the download url if a newer version is found, otherwise an empty string </returns>
        private string GetDownloadUrl()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string xmlTextFromServer = client.DownloadString(Config.Instance.MelratroDrivaUpdateXmlUri);
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external entities or DTDs referenced by the server's
                    // document are not fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlTextFromServer);

                    // Check if there is a new version online
                    XmlNode updateVersion = xmlDoc.DocumentElement.SelectSingleNode(UPDATE_XML_BASE_STRUCTURE + UPDATE_XML_VERSION_TAG);

                    // This is assigned before the comparison so CheckForUpdate can show the
                    // advertised version. It stays set even when no update follows.
                    _updateVersion = updateVersion.InnerText;

                    // No update available? Exit!
                    if (!CompareVersions(_currentVersion, _updateVersion))
                    {
                        return string.Empty;
                    }

                    XmlNode downloadUrl = xmlDoc.DocumentElement.SelectSingleNode(UPDATE_XML_BASE_STRUCTURE + UPDATE_XML_DOWNLOAD_URL_TAG);
                    return downloadUrl.InnerText;
                }
            }
            catch (Exception exception)
            {
                // Any failure (network, malformed XML, missing node, unparsable version) is logged
                // at Debug and reported to the caller as "no update".
                ClassLogger.Debug(LogMessages.IsUpdateAvailableException + exception);
                return string.Empty;
            }
        }

        /// <summary>
        /// Compares version numbers
        /// </summary>
        /// <returns> true if current version is outdated</returns>
        private static bool CompareVersions(string currentVersion, string updateVersion)
        {
            // Versions are compared numerically, component by component. Update 1.2.10 against
            // current 1.2.9 gives 10 > 9, so the result is true, where string ordering would say
            // otherwise. Equal versions give 0 and false. An unparsable string throws, and
            // GetDownloadUrl catches it.
            return (new Version(updateVersion)).CompareTo(new Version(currentVersion)) > 0;
        }

        #endregion
    }
}
