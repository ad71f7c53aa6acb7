/*
 * Builds the property dictionaries and content streams passed to DotCMIS create and update calls
 * for folders, documents, policies and watch settings. Each method returns a new dictionary, so
 * callers may add to it, as DocumentUtils does when it merges policy properties.
 */
using DotCMIS;
using DotCMIS.Client;
using DotCMIS.Data.Impl;
using DotCMIS.Enums;
using dsDotNetUtils.Utils.General;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace jalteRex.DotCMIS
{
    public static class PropertyCreationUtils
    {
        public static Dictionary<string, object> GetPropertiesToCreateFolder(string folderName)
        {
            var propertyDictionary = new Dictionary<string, object>(2);
            propertyDictionary.Add(PropertyIds.Name, folderName);
            propertyDictionary.Add(PropertyIds.ObjectTypeId, BaseTypeId.CmisFolder.GetCmisValue());

            return propertyDictionary;
        }

        /// <summary>
        /// Name is the file name without its directory. Creation and modification dates come from
        /// the local file's timestamps, and ds:userModificationDate repeats the last write time.
        /// </summary>
        public static Dictionary<string, object> GetPropertiesToCreateDocument(string path)
        {
            var propertyDictionary = new Dictionary<string, object>(5);
            var fileName = System.IO.Path.GetFileName(path);

            propertyDictionary.Add(PropertyIds.Name, fileName);
            propertyDictionary.Add(PropertyIds.ObjectTypeId, BaseTypeId.CmisDocument.GetCmisValue());
            propertyDictionary.Add(PropertyIds.CreationDate, File.GetCreationTime(path));
            propertyDictionary.Add(PropertyIds.LastModificationDate, File.GetLastWriteTime(path));
            propertyDictionary.Add("ds:userModificationDate", File.GetLastWriteTime(path));

            return propertyDictionary;
        }

        /// <summary>
        /// policyName becomes the CMIS name; DocumentUtils passes the document id here.
        /// </summary>
        public static Dictionary<string, object> GetPropertiesToCreatePublicPolicy(string policyName)
        {
            return new Dictionary<string, object>(2){
                { PropertyIds.Name, policyName },
                {PropertyIds.ObjectTypeId, DsPolicyTypeId.Public.GetCmisValue()},
            };
        }

        /// <summary>
        /// Holds only the password, keyed by the password policy type's CMIS value; it is merged
        /// into the public-policy properties later.
        /// </summary>
        public static Dictionary<string, object> GetPropertyToCreatePasswordPolicy(string password)
        {
            return new Dictionary<string, object>(1) { { DsPolicyTypeId.Password.GetCmisValue(), password } };
        }

        public static Dictionary<string, object> GetPropertyToCreateValidUntilPolicy(DateTime validUntilDate)
        {
            return new Dictionary<string, object>(1) { { DsPolicyTypeId.ValidUntil.GetCmisValue(), validUntilDate } };
        }

        /// <summary>
        /// Merges the two single-entry dictionaries into one dictionary with both entries.
        /// </summary>
        public static Dictionary<string, object> GetPropertyToCreatePasswordAndValidUntilPolicy(string password, DateTime validUntilDate)
        {
            var passwordAndValidUntilPolicyProperties = GetPropertyToCreatePasswordPolicy(password);

            GetPropertyToCreateValidUntilPolicy(validUntilDate).ToList<KeyValuePair<string, object>>().ForEach(keyValuePair => passwordAndValidUntilPolicyProperties.Add(keyValuePair.Key, keyValuePair.Value));

            return passwordAndValidUntilPolicyProperties;
        }

        /// <summary>
        /// Returns the object's current secondary type ids plus dssec:watched. Setting
        /// cmis:secondaryObjectTypeIds replaces the whole list, so the existing ids must be carried
        /// over to be kept.
        /// </summary>
        public static Dictionary<string, object> GetPropertiesToWatchFile(ICmisObject uploadedObject)
        {
            var propertyDictionary = new Dictionary<string, object>(1);
            var secondaryTypeValues = SecondaryTypeUtils.GetSecondaryTypeValues(uploadedObject);
            secondaryTypeValues.Add("dssec:watched");

            propertyDictionary.Add("cmis:secondaryObjectTypeIds", secondaryTypeValues);

            return propertyDictionary;
        }

        /// <summary>
        /// ds:watchers is set to a one-element list holding the value WatchUtils builds for this
        /// object and user.
        /// </summary>
        public static Dictionary<string, object> GetPropertiesToSetDownloadWatchers(ICmisObject uploadedObject, string userId)
        {
            var propertyDictionary = new Dictionary<string, object>(1);

            var fileWatchersPropertyValue = new List<string> { WatchUtils.CreateWatchersPropertyValue(uploadedObject, userId) };

            propertyDictionary.Add("ds:watchers", fileWatchersPropertyValue);

            return propertyDictionary;
        }

        /// <summary>
        /// Opens the file for reading while still letting other processes read and write it. The
        /// returned stream passes the bytes through a SHA-1 hash as they are read. Length is taken
        /// from the file stream, and the caller owns the stream and must dispose it, as UploadFile
        /// does.
        /// </summary>
        public static ContentStream GetContentStream(string path)
        {
            var contentStream = new ContentStream();
            var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var hash = new SHA1Managed();
            var inputStreamWithHash = new CryptoStream(fileStream, hash, CryptoStreamMode.Read);

            var fileName = Path.GetFileName(path);

            contentStream.FileName = fileName;
            contentStream.MimeType = MimeTypeUtils.GetMIMEType(fileName);
            contentStream.Length = fileStream.Length;
            contentStream.Stream = inputStreamWithHash;

            return contentStream;
        }
    }
}
