using System;
using System.Net;

namespace BranoLix.Proxy
{
    /// <summary>
    /// The default proxy that .NET creates from the config's system.net/defaultProxy/module. It
    /// follows the stored proxy settings: off bypasses, auto-detect takes the system proxy, manual
    /// takes address and port, with credentials when a user is given.
    /// </summary>
    public class Proxy : IWebProxy
    {
        private IWebProxy _proxy;

        public Proxy()
        {
            ProxyCredentials.CredentialsChanged += (sender, e) => _proxy = CreateProxy();
            _proxy = CreateProxy();
        }

        public static IProxyCredentials ProxyCredentials => BranoLix.Proxy.ProxyCredentials.Instance;

        public ICredentials Credentials
        {
            get => _proxy?.Credentials;
            set { if (_proxy != null) _proxy.Credentials = value; }
        }

        public Uri GetProxy(Uri destination) => _proxy?.GetProxy(destination) ?? destination;

        public bool IsBypassed(Uri host) => _proxy?.IsBypassed(host) ?? true;

        private static IWebProxy CreateProxy()
        {
            if (!ProxyCredentials.ProxyEnabled) return null;
            if (ProxyCredentials.ProxyAutoDetect) return WebRequest.GetSystemWebProxy();
            // The form sets one value after the other, so an unfinished address gives no proxy.
            if (!Uri.TryCreate($"http://{ProxyCredentials.ProxyAddress}:{ProxyCredentials.ProxyPort}", UriKind.Absolute, out var address)) return null;
            var proxy = new WebProxy(address);
            if (!string.IsNullOrEmpty(ProxyCredentials.ProxyUserName))
            {
                proxy.Credentials = new NetworkCredential(ProxyCredentials.ProxyUserName, ProxyCredentials.ProxyPassword);
            }
            return proxy;
        }
    }
}
