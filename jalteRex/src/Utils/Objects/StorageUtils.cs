/*
 * Keeps add-in settings as user properties on a hidden Outlook storage item in the default Inbox,
 * identified by subject. GetStorageItem locates the item, GetProperty and SetProperty read and
 * write named properties on it and save it, and StorageUsable only probes whether the lookup
 * works. Failures are turned into the add-in's own exception types, with COM errors on save
 * reported as locked settings.
 */
using jalteRex.Exceptions;
using Microsoft.Office.Interop.Outlook;
using System;
using Exception = System.Exception;

namespace jalteRex.Utils.Objects
{
    static class StorageUtils
    {
        #region Consts

        private const string STORAGE_NAME = "dortaRex Outlook Add-In AddInSettings";

        #endregion

        #region Methods

        public static StorageItem GetStorageItem()
        {
            StorageItem storageItem;

            try
            {
                MAPIFolder folder = Globals.ThisAddIn.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                // GetStorage by subject returns the existing item or a new unsaved one, so the
                // first call on a profile creates the storage.
                storageItem = folder.GetStorage(STORAGE_NAME, OlStorageIdentifierType.olIdentifyBySubject);
                // Only the folder is released; the returned storage item belongs to the caller.
                SendableItemUtils.ReleaseComObjects(folder);
            }
            catch (Exception rootException)
            {
                // Any lookup failure reaches callers as DortaRexGeneralException.
                throw new DortaRexGeneralException(rootException);
            }

            return storageItem;
        }

        public static bool StorageUsable()
        {            
            try
            {
                MAPIFolder folder = Globals.ThisAddIn.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                StorageItem storageItem = folder.GetStorage(STORAGE_NAME, OlStorageIdentifierType.olIdentifyBySubject);
                // Both wrappers are released because this method only probes and keeps nothing.
                SendableItemUtils.ReleaseComObjects(storageItem, folder);

                return true;
            }
            catch (Exception)
            {
                // Any exception means "not usable"; the reason is not logged.
                return false;
            }
        }

        public static dynamic GetProperty(string name, OlUserPropertyType type, object defaultValue)
        {
            // This call is outside the try, so its DortaRexGeneralException reaches the caller
            // unwrapped. Each call fetches the storage item anew.
            StorageItem storageItem = GetStorageItem();
            UserProperty userProperty = storageItem.UserProperties[name];

            // create if not yet existing with the default value
            if (userProperty == null)
            {
                userProperty = storageItem.UserProperties.Add(name, type, System.Type.Missing, System.Type.Missing);
                // The default is written and saved only when the property is missing. An existing
                // property is returned as stored, without a save.
                userProperty.Value = defaultValue;
                try
                {
                    storageItem.Save();
                }
                catch (Exception rootException)
                {
                    // COM errors from Save become DortaRexSettingsLockedException, and anything
                    // else not already general is wrapped as DortaRexGeneralException.
                    if (rootException is DortaRexGeneralException) { throw; }
                    if (rootException is System.Runtime.InteropServices.COMException)
                    {
                        throw new DortaRexSettingsLockedException(rootException);
                    }
                    throw new DortaRexGeneralException(rootException);
                }
            }

            // The return type is dynamic, so the caller's cast decides the type, and a mismatch
            // fails only at run time.
            return userProperty.Value;
        }

        public static void SetProperty(string name, OlUserPropertyType type, object value)
        {
            StorageItem storageItem = GetStorageItem();
            UserProperty userProperty = storageItem.UserProperties[name];
            if (userProperty == null)
            {
                userProperty = storageItem.UserProperties.Add(name, type, System.Type.Missing, System.Type.Missing);
            }
            // The property is created if it is missing and overwritten otherwise. Every call saves
            // the item.
            userProperty.Value = value;
            try
            {
                storageItem.Save();
            }
            catch (Exception rootException)
            {
                if (rootException is DortaRexGeneralException) { throw; }
                if (rootException is System.Runtime.InteropServices.COMException)
                {
                    throw new DortaRexSettingsLockedException(rootException);
                }
                throw new DortaRexGeneralException(rootException);
            }
        }

        #endregion
    }
}
