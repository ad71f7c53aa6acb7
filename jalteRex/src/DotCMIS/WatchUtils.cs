using DotCMIS.Client;
using DotCMIS.Exceptions;
using NLog;
using System.IO;

namespace jalteRex.DotCMIS
{
    public static class WatchUtils
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private const string WATCHED_TYPE_ID = "dssec:watched";

        /// <summary>
        /// The server knows the watched secondary type only when its watch plugin is installed.
        /// </summary>
        public static bool IsWatchPluginInstalled(ISession session)
        {
            try
            {
                session.GetTypeDefinition(WATCHED_TYPE_ID);
                return true;
            }
            catch (CmisObjectNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// One watcher entry: the watching user's server id and the watched object's id, e.g. "4f2a:9c1b".
        /// </summary>
        public static string CreateWatchersPropertyValue(ICmisObject uploadedObject, string userId)
        {
            return userId + ":" + uploadedObject.Id;
        }

        public static void ApplyWatch(IDocument document, string path, string userId)
        {
            // The watched type is set first, because the watchers property belongs to it.
            document.UpdateProperties(PropertyCreationUtils.GetPropertiesToWatchFile(document));
            document.UpdateProperties(PropertyCreationUtils.GetPropertiesToSetDownloadWatchers(document, userId));
            ClassLogger.Info("Applied watch to {0} {1}", Path.GetExtension(path), document.Id);
        }
    }
}
