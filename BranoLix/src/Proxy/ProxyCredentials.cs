/*
 * Maps each proxy setting straight onto Settings.Default behind one shared, lazily created
 * instance. Every setter goes through Set, which skips unchanged values, saves the settings and
 * then raises CredentialsChanged, so listeners such as Proxy rebuild from stored state.
 */
using System;
using BranoLix.Properties;

namespace BranoLix.Proxy
{
    /// <summary>
    /// Proxy settings kept in the BranoLix settings; each change is saved at once.
    /// </summary>
    public class ProxyCredentials : IProxyCredentials
    {
        private static ProxyCredentials _instance;

        private ProxyCredentials() { }

        /// <summary>
        /// The private constructor leaves this property as the way to get an instance; it is
        /// created on first access without locking.
        /// </summary>
        public static ProxyCredentials Instance => _instance ?? (_instance = new ProxyCredentials());

        public bool ProxySettingsFirstUse
        {
            get => Settings.Default.ProxySettingsFirstUse;
            set => Set(nameof(ProxySettingsFirstUse), value);
        }

        public string ProxyUserName
        {
            get => Settings.Default.ProxyUserName;
            set => Set(nameof(ProxyUserName), value);
        }

        public string ProxyPassword
        {
            get => Settings.Default.ProxyPassword;
            set => Set(nameof(ProxyPassword), value);
        }

        public string ProxyAddress
        {
            get => Settings.Default.ProxyAddress;
            set => Set(nameof(ProxyAddress), value);
        }

        public string ProxyPort
        {
            get => Settings.Default.ProxyPort;
            set => Set(nameof(ProxyPort), value);
        }

        public bool ProxyEnabled
        {
            get => Settings.Default.ProxyEnabled;
            set => Set(nameof(ProxyEnabled), value);
        }

        public bool ProxyAutoDetect
        {
            get => Settings.Default.ProxyAutoDetect;
            set => Set(nameof(ProxyAutoDetect), value);
        }

        public event EventHandler<EventArgs> CredentialsChanged;

        private void Set(string name, object value)
        {
            // Equals compares the boxed values, so writing ProxyEnabled true when it is already
            // true returns here without saving or raising the event.
            if (Equals(Settings.Default[name], value)) return;
            Settings.Default[name] = value;
            Settings.Default.Save();
            // Raised after Save, so a handler that reads the settings sees the new value.
            CredentialsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
