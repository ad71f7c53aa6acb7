/*
 * Typed, user-scoped add-in settings. Each property reads and writes the base class's indexer
 * under its own name and casts the value to its declared type. Values are loaded and saved through
 * CustomSettingsProvider instead of the default provider. Every caller shares the one synchronized
 * instance exposed by Default.
 */
namespace jalteRex.Properties {
    
    
    [global::System.Configuration.SettingsProviderAttribute(typeof(jalteRex.Objects.CustomSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized returns a wrapper whose property access is serialized across threads; the
        /// static initializer creates it once.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped settings can be written at run time, unlike application-scoped ones; the
        /// empty default applies until a value is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Username {
            get {
                // The indexer returns object, so a stored value of another type makes this cast
                // throw InvalidCastException.
                return ((string)(this["Username"]));
            }
            set {
                this["Username"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get {
                return ((string)(this["Password"]));
            }
            set {
                this["Password"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Server {
            get {
                return ((string)(this["Server"]));
            }
            set {
                this["Server"] = value;
            }
        }
        
        /// <summary>
        /// WithAzureAd starts as False until another value is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WithAzureAd {
            get {
                return ((bool)(this["WithAzureAd"]));
            }
            set {
                this["WithAzureAd"] = value;
            }
        }
        
        /// <summary>
        /// The default text "7" is converted to int by the settings system, so ValidUntilDays reads
        /// 7 until another value is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int ValidUntilDays {
            get {
                return ((int)(this["ValidUntilDays"]));
            }
            set {
                this["ValidUntilDays"] = value;
            }
        }
        
        /// <summary>
        /// FirstUse starts as True and stays so until code sets it false and the settings are
        /// saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstUse {
            get {
                return ((bool)(this["FirstUse"]));
            }
            set {
                this["FirstUse"] = value;
            }
        }
        
        /// <summary>
        /// RepositoryId starts as the text "default", unlike the other strings here, which start
        /// empty.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("default")]
        public string RepositoryId {
            get {
                return ((string)(this["RepositoryId"]));
            }
            set {
                this["RepositoryId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AttachmentFolder {
            get {
                return ((string)(this["AttachmentFolder"]));
            }
            set {
                this["AttachmentFolder"] = value;
            }
        }
    }
}
