/*
 * Keeps the add-in's connection and account settings in Properties.Settings.Default and builds the
 * CMIS session from them. One lazily created instance is reached through Instance, and most
 * setters write to the settings store and call Save at once. Server feeds the upload, update and
 * download URIs, and Username feeds the policy and attachment paths. CreateSession caches an
 * ISession in Session until ClearSession resets it, and chooses Azure AD sign-in or the
 * username/password path by WithAzureAd. CreateTemporarySession builds an uncached session the
 * same way.
 */
using jalteRex.DotCMIS;
using jalteRex.Resources;
using jalteRex.Utils.Objects;
using DotCMIS.Client;
using DotCMIS.Exceptions;
using dsDotNetUtils.Utils.General;
using NLog;
using System;
using System.Text;
using Logger = NLog.Logger;

namespace jalteRex.Objects
{
    internal class Config
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public const string PROTOCOL_HTTPS = "https://";
        public const string UPLOAD_PATH = "/cmis/atom11/";
        private const string UPDATE_XML_PATH = "/melratro/update.xml";
        private const string DOWNLOAD_PATH = "rest/share/";
        private const string POLICIES_PATH = "/policies/";
        public const string HOME_PATH = "/home/";
        private const string PREFIX_FOLDER_NAME = ".";
        private const string DEFAULT_FOLDER_NAME = ".Outlook-Anhänge";

        /// <summary>
        /// Backing field for Instance; it stays null until the first access, and the private
        /// constructor leaves Instance as the only way to create a Config.
        /// </summary>
        private static Config instance;
        /// <summary>
        /// Cached session filled by CreateSession and reset by ClearSession; while it is non-null,
        /// CreateSession returns without building a new one.
        /// </summary>
        public ISession Session { get; set; }

        private Config()
        {
        }

        public static Config Instance => instance ?? (instance = new Config());

        /// <summary>
        /// Placeholder address that the Server getter stores when no server has been saved, so the
        /// new Uri there never gets an empty string.
        /// </summary>
        public string EmptyUri => PROTOCOL_HTTPS + "enter-your-server-address/";

        public string Username
        {
            get => Properties.Settings.Default.Username;
            set
            {
                // Stored in lower case, so User1 reads back as user1 and the paths built from
                // Username use that form; a null value throws here before anything is written.
                Properties.Settings.Default.Username = value.ToLower();
                ClassLogger.Info(LogMessages.CredentialsUser, Properties.Settings.Default.Username);
                Properties.Settings.Default.Save();
            }
        }

        public string Password
        {
            get => CryptoUtils.Deobfuscate(Properties.Settings.Default.Password);
            set
            {
                Properties.Settings.Default.Password = CryptoUtils.Obfuscate(value);
                // Only the fact of a change is logged, whereas the Username and Server setters
                // pass their new values to the logger.
                ClassLogger.Info(LogMessages.CredentialsPassword);
                Properties.Settings.Default.Save();
            }
        }

        public Uri Server
        {
            get
            {
                // The fallback is written to the setting but not saved, so it lasts only for this
                // run unless another setter calls Save.
                if (string.IsNullOrEmpty(Properties.Settings.Default.Server))
                {
                    Properties.Settings.Default.Server = EmptyUri;
                }

                return new Uri(Properties.Settings.Default.Server);
            }
            set
            {
                Properties.Settings.Default.Server = value?.AbsoluteUri;
                ClassLogger.Info(LogMessages.CredentialsServer, Properties.Settings.Default.Server);
                Properties.Settings.Default.Save();
            }
        }

        public bool WithAzureAd
        {
            get => Properties.Settings.Default.WithAzureAd;
            set
            {
                Properties.Settings.Default.WithAzureAd = value;
                Properties.Settings.Default.Save();
            }
        }

        public int ValidUntilDays
        {
            get => Properties.Settings.Default.ValidUntilDays;
            set
            {
                Properties.Settings.Default.ValidUntilDays = value;
                Properties.Settings.Default.Save();
            }
        }

        public bool FirstUse
        {
            get => Properties.Settings.Default.FirstUse;
            set
            {
                Properties.Settings.Default.FirstUse = value;
                Properties.Settings.Default.Save();
            }
        }

        public string RepositoryId
        {
            get => Properties.Settings.Default.RepositoryId;
            set
            {
                Properties.Settings.Default.RepositoryId = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// With Username user1 this yields /policies/user1.
        /// </summary>
        public string PolicyPath => POLICIES_PATH + Username;

        /// <summary>
        /// With Username user1 and no folder set, this yields /home/user1/ followed by
        /// DEFAULT_FOLDER_NAME; once a folder is saved, that stored name, already carrying its dot
        /// prefix, is used instead.
        /// </summary>
        public string AttachmentPath => new StringBuilder(HOME_PATH).Append(Username).Append("/").Append(FolderNameOfAttachments).ToString();

        public string FolderNameOfAttachments
        {
            get => string.IsNullOrEmpty(Properties.Settings.Default.AttachmentFolder)
                ? DEFAULT_FOLDER_NAME : Properties.Settings.Default.AttachmentFolder;
            // Private so that names go through the check in SetFolderNameOfAttachments; a dot is
            // prefixed, so docs becomes .docs, and unlike the other setters this one does not call
            // Save.
            private set
            {
                Properties.Settings.Default.AttachmentFolder = PREFIX_FOLDER_NAME + value;
                Logger.Info(LogMessages.ConfigFolderNameOfAttachments, Properties.Settings.Default.AttachmentFolder);
            }

        }

        public Uri DortaRexUploadUri => new Uri(Server.AbsoluteUri.TrimEnd('/') + UPLOAD_PATH);

        public Uri MelratroDrivaUpdateXmlUri => new Uri(Server.AbsoluteUri.TrimEnd('/') + UPDATE_XML_PATH);

        public Uri DortaRexDownloadUri => new Uri(Server + DOWNLOAD_PATH);

        public void ClearSession()
        {
            // Forces the next CreateSession call to build a new session.
            Session = null;
        }

        public void CheckConnection()
        {
            // Always tests the username/password route against the upload URI, whatever
            // WithAzureAd says.
            SessionUtils.CheckConnection(DortaRexUploadUri, Username, Password, Properties.Settings.Default.RepositoryId);
        }

        public bool TrySetServer(string serverUri)
        {
            // Only absolute, well-formed strings are accepted; a relative or malformed string
            // leaves the stored server unchanged and returns false.
            var success = Uri.IsWellFormedUriString(serverUri, UriKind.Absolute);
            if (success)
            {
                Server = new Uri(serverUri);
            }

            return success;
        }

        public bool IsLoggedOn()
        {
            var result = !string.IsNullOrEmpty(Username);

            // With Azure AD no password is required, because CreateSession then signs in through
            // AzureAdAuthenticator and does not use it.
            if (!WithAzureAd)
            {
                result = result && !string.IsNullOrEmpty(Password);
            }

            result = result && !string.IsNullOrEmpty(Server.AbsoluteUri);
            result = result && !string.IsNullOrEmpty(Properties.Settings.Default.RepositoryId);
            return result;
        }

        public bool SetFolderNameOfAttachments(string folderNameOfAttachments)
        {
            // An invalid name leaves the stored folder untouched; a valid one is stored with the
            // dot prefix added by the private setter.
            var result = ConfigUtils.IsValidFolderName(folderNameOfAttachments);

            if (result)
            {
                FolderNameOfAttachments = folderNameOfAttachments;
            }

            return result;
        }

        /// <summary>
        /// Erstellt eine Session.
        /// </summary>
        internal void CreateSession(bool throwDortaRexException = true)
        {
            if (Session == null)
            {
                // Read through Config.Instance, which is this same object because Instance is the
                // only creator.
                if (Config.Instance.WithAzureAd)
                {
                    var authenticator = new AzureAdAuthenticator(Server.ToString());
                    var task = authenticator.GetCmisSession();
                    // Blocks the calling thread until sign-in finishes, and a failure surfaces
                    // from Wait as an AggregateException. throwDortaRexException only affects
                    // the password path.
                    task.Wait();
                    Session = task.Result;
                }
                else
                {
                    // throwDortaRexException is passed on to SessionUtils.CreateSession, which
                    // decides how failures are reported.
                    Session = SessionUtils.CreateSession(DortaRexUploadUri, Username, Password,
                                                         Properties.Settings.Default.RepositoryId, throwDortaRexException);
                }
            }
        }

        /// <summary>
        /// Builds a new session on every call and never stores it in Session. The password path
        /// always passes true for throwDortaRexException.
        /// </summary>
        internal ISession CreateTemporarySession()
        {
            // Makes the same choice as CreateSession but has no null check, so a cached Session
            // neither stops this call nor is replaced by it.
            if (Config.Instance.WithAzureAd)
            {
                var authenticator = new AzureAdAuthenticator(Server.ToString());
                var task = authenticator.GetCmisSession();
                task.Wait();
                return task.Result;
            }
            else
            {
                return SessionUtils.CreateSession(DortaRexUploadUri, Username, Password,
                    Properties.Settings.Default.RepositoryId, true);
            }
        }
    }
}
