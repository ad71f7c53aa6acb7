/*
 * Declares the stored proxy settings and an event raised when they change; Proxy builds its web
 * proxy from these values and rebuilds it on each event.
 */
using System;

namespace BranoLix.Proxy
{
    /// <summary>
    /// Proxy settings as a storage keeps them.
    /// </summary>
    public interface IProxyCredentials
    {
        bool ProxySettingsFirstUse { get; set; }
        string ProxyUserName { get; set; }
        string ProxyPassword { get; set; }
        string ProxyAddress { get; set; }
        string ProxyPort { get; set; }
        bool ProxyEnabled { get; set; }
        bool ProxyAutoDetect { get; set; }

        event EventHandler<EventArgs> CredentialsChanged;
    }
}
