/*
 * Stores proxy settings as Outlook user properties through StorageUtils, with one named key per
 * setting, behind a single lazily created instance. Each getter hands StorageUtils.GetProperty a
 * key, an Outlook property type and a default, and each setter writes back under the same key and
 * type. Flags use olYesNo, and the other values, the port included, use olText.
 */
using jalteRex.Utils.Objects;
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace jalteRex.Objects
{
    class ProxySettingStorage : BranoLix.Proxy.IProxyCredentials
    {
        /// <summary>
        /// Null until Instance is first read; the private constructor makes Instance the only
        /// creator.
        /// </summary>
        static ProxySettingStorage _instance;
        /// <summary>
        /// Keys under which StorageUtils stores each value; a getter and its setter must use the
        /// same key and property type to reach the same property.
        /// </summary>
        private const string FIRST_USE = "proxyFirstUse";
        private const string USER_NAME = "proxyUsername";
        private const string PASSWORD = "proxyPassword";
        private const string ADDRESS = "proxyAddress";
        private const string PORT = "proxyPort";
        private const string ENABLED = "proxyEnabled";
        private const string AUTO_DETECT = "proxyAutoDetect";
        /// <summary>
        /// Defaults passed to GetProperty: first use starts true, the proxy and auto-detect start
        /// off, and the text fields start empty.
        /// </summary>
        private const bool FIRST_USE_DEFAULT = true;
        private const string USER_NAME_DEFAULT = "";
        private const string PASSWORD_DEFAULT = "";
        private const string ADDRESS_DEFAULT = "";
        private const string PORT_DEFAULT = "";
        private const bool ENABLED_DEFAULT = false;
        private const bool AUTO_DETECT_DEFAULT = false;

        private ProxySettingStorage() { }

        public static ProxySettingStorage Instance => _instance ?? (_instance = new ProxySettingStorage());


        public bool ProxySettingsFirstUse
        {
            get => StorageUtils.GetProperty(FIRST_USE, Outlook.OlUserPropertyType.olYesNo, FIRST_USE_DEFAULT);
            set => StorageUtils.SetProperty(FIRST_USE, Outlook.OlUserPropertyType.olYesNo, value);
        }

        public string ProxyUserName
        {
            get => StorageUtils.GetProperty(USER_NAME, Outlook.OlUserPropertyType.olText, USER_NAME_DEFAULT);
            set => StorageUtils.SetProperty(USER_NAME, Outlook.OlUserPropertyType.olText, value);
        }

        public string ProxyPassword
        {
            get => StorageUtils.GetProperty(PASSWORD, Outlook.OlUserPropertyType.olText, PASSWORD_DEFAULT);
            set => StorageUtils.SetProperty(PASSWORD, Outlook.OlUserPropertyType.olText, value);
        }

        public string ProxyAddress
        {
            get => StorageUtils.GetProperty(ADDRESS, Outlook.OlUserPropertyType.olText, ADDRESS_DEFAULT);
            set => StorageUtils.SetProperty(ADDRESS, Outlook.OlUserPropertyType.olText, value);
        }

        /// <summary>
        /// Kept as text, so nothing here checks that the port is a number; parsing is left to the
        /// code that reads it.
        /// </summary>
        public string ProxyPort
        {
            get => StorageUtils.GetProperty(PORT, Outlook.OlUserPropertyType.olText, PORT_DEFAULT);
            set => StorageUtils.SetProperty(PORT, Outlook.OlUserPropertyType.olText, value);
        }
        public bool ProxyEnabled
        {
            get => StorageUtils.GetProperty(ENABLED, Outlook.OlUserPropertyType.olYesNo, ENABLED_DEFAULT);
            set => StorageUtils.SetProperty(ENABLED, Outlook.OlUserPropertyType.olYesNo, value);
        }
        public bool ProxyAutoDetect
        {
            get => StorageUtils.GetProperty(AUTO_DETECT, Outlook.OlUserPropertyType.olYesNo, AUTO_DETECT_DEFAULT);
            set => StorageUtils.SetProperty(AUTO_DETECT, Outlook.OlUserPropertyType.olYesNo, value);
        }

        public event EventHandler<EventArgs> CredentialsChanged;
    }
}
