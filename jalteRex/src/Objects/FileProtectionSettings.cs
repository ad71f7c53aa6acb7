/*
 * Holds file protection choices: a password flag, the password and a lifetime in days. It turns
 * them into the property set for a policy. The lifetime default comes from Config, and every
 * change to the flag or the lifetime is logged.
 */
using System;
using System.Collections.Generic;
using DotCMIS.Enums;
using NLog;
using jalteRex.Resources;
using jalteRex.DotCMIS;

namespace jalteRex.Objects
{
    class FileProtectionSettings
    {
        #region Fields

        private readonly static Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private bool _usePassword;
        private int _validUntilDays;

        #endregion Fields

        #region Constructors

        public FileProtectionSettings()
        {
            UsePassword = false;
            Password = String.Empty;
            ValidUntilDays = Config.Instance.ValidUntilDays;
        }

        #endregion Constructors

        #region Properties

        public string Password { get; set; }
        public bool UsePassword
        {
            get { return _usePassword; }
            set
            {
                _usePassword = value;
                ClassLogger.Debug(LogMessages.FileProtectionUsePassword, UsePassword);
            }
        }
        public int ValidUntilDays
        {
            get { return _validUntilDays; }
            set
            {
                _validUntilDays = value;
                ClassLogger.Debug(LogMessages.FileProtectionValidUntilDays, ValidUntilDays);
            }
        }

        public DateTime ValidUntilDate
        {
            get
            {
                // Ends the current day, then adds the lifetime. At 10:30 with ValidUntilDays 3,
                // midnight plus one day minus one tick gives 23:59:59.9999999 today, and the
                // result is that moment three days later. A value of 0 gives the end of today.
                var d = DateTime.Now;
                d = d.Date;
                d = d.AddDays(1);
                d = d.AddTicks(-1);
                return d.AddDays(ValidUntilDays);
            }
        }

        #endregion Properties

        #region Methods

        public Dictionary<string, object> GetPropertiesForPolicy()
        {
            // The password goes into the policy only when UsePassword is true; otherwise it is
            // ignored even if set.
            return UsePassword
                ? PropertyCreationUtils.GetPropertyToCreatePasswordAndValidUntilPolicy(Password, ValidUntilDate)
                : PropertyCreationUtils.GetPropertyToCreateValidUntilPolicy(ValidUntilDate);
        }

        #endregion Methods
    }
}
