/*
 * Outlook's entry point for the add-in. The constructor registers the instance in Globals and
 * hooks Startup. Startup moves settings of an older version into the new storage when that storage
 * can be used, then checks for updates. The ribbon comes from RibbonExtensibility.
 */
using System;
using BranoLix.Proxy;
using jalteRex.AutoUpdater;
using jalteRex.Objects;
using jalteRex.UI.RibbonFunctionality;
using jalteRex.Utils.Objects;
using Microsoft.Office.Core;

namespace jalteRex
{
    /// <summary>
    /// The add-in as Outlook loads it.
    /// </summary>
    public partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        public ThisAddIn()
        {
            // Set before Startup, so code that runs during startup can reach the add-in through
            // Globals.
            Globals.ThisAddIn = this;
            Startup += ThisAddIn_Startup;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // Settings of an older version, kept in the mailbox, are moved once into the new storage.
            if (Config.Instance.FirstUse && StorageUtils.StorageUsable() && !string.IsNullOrEmpty(AddInSettingStorage.Instance.Username))
                MigrationUtils.MigrateAddInSettings();
            // Proxy migration does not need a stored user name. The flag is cleared only after
            // MigrateProxySettings returns and is saved at once, so a throw there leaves the
            // migration pending for the next start.
            if (ProxyCredentials.Instance.ProxySettingsFirstUse && StorageUtils.StorageUsable())
            {
                MigrationUtils.MigrateProxySettings();
                ProxyCredentials.Instance.ProxySettingsFirstUse = false;
            }

            new Updater().CheckForUpdate();
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new RibbonExtensibility(this);
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
