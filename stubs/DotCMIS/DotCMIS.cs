// Stand-in for the Apache Chemistry DotCMIS client: the constants, enums, exceptions, content stream and
// client interfaces the add-in calls, in their real namespaces. Session.cs sends the calls to the
// document server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DotCMIS.Data.Impl;
using DotCMIS.Enums;

namespace DotCMIS
{
    public static class SessionParameter
    {
        public const string BindingType = "dotcmis.binding.type";
        public const string ConnectTimeout = "dotcmis.connect.timeout";
        public const string ReadTimeout = "dotcmis.read.timeout";
        public const string AtomPubUrl = "dotcmis.atompub.url";
        public const string User = "dotcmis.user";
        public const string Password = "dotcmis.password";
        public const string RepositoryId = "dotcmis.repository.id";
    }

    public static class BindingType
    {
        public const string AtomPub = "atompub";
    }

    public static class PropertyIds
    {
        public const string Name = "cmis:name";
        public const string ObjectId = "cmis:objectId";
        public const string ObjectTypeId = "cmis:objectTypeId";
        public const string BaseTypeId = "cmis:baseTypeId";
        public const string Path = "cmis:path";
        public const string CreationDate = "cmis:creationDate";
        public const string LastModificationDate = "cmis:lastModificationDate";
    }
}

namespace DotCMIS.Enums
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CmisValueAttribute : Attribute
    {
        public CmisValueAttribute(string value) { Value = value; }
        public string Value { get; }
    }

    public static class CmisValueExtensions
    {
        public static string GetCmisValue(this Enum value)
        {
            return value.GetType().GetField(value.ToString())?.GetCustomAttribute<CmisValueAttribute>()?.Value;
        }
    }

    public enum VersioningState
    {
        [CmisValue("none")] None,
        [CmisValue("major")] Major
    }

    public enum BaseTypeId
    {
        [CmisValue("cmis:document")] CmisDocument,
        [CmisValue("cmis:folder")] CmisFolder
    }

    public enum UnfileObject
    {
        [CmisValue("delete")] Delete
    }
}

namespace DotCMIS.Exceptions
{
    public class CmisBaseException : Exception
    {
        public CmisBaseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class CmisPermissionDeniedException : CmisBaseException
    {
        public CmisPermissionDeniedException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class CmisObjectNotFoundException : CmisBaseException
    {
        public CmisObjectNotFoundException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class CmisConnectionException : CmisBaseException
    {
        public CmisConnectionException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class CmisRuntimeException : CmisBaseException
    {
        public CmisRuntimeException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class CmisNotSupportedException : CmisBaseException
    {
        public CmisNotSupportedException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace DotCMIS.Data.Impl
{
    public class ContentStream
    {
        public string FileName { get; set; }
        public string MimeType { get; set; }
        public long? Length { get; set; }
        public Stream Stream { get; set; }
    }
}

namespace DotCMIS.Client
{
    public interface ISession
    {
        ICmisObject GetObjectByPath(string path);
        ICmisObject GetObjectByPath(string path, IOperationContext context);
        IOperationContext CreateOperationContext();
        IObjectType GetTypeDefinition(string typeId);
    }

    public interface IOperationContext
    {
        bool CacheEnabled { get; set; }
    }

    public interface IObjectType
    {
        string Id { get; }
    }

    public interface IDocumentType : IObjectType
    {
        bool? IsVersionable { get; }
    }

    public interface IObjectId
    {
        string Id { get; }
    }

    public interface IProperty
    {
        string Id { get; }
        IList<object> Values { get; }
    }

    public interface ICmisObject : IObjectId
    {
        string Name { get; }
        IList<IProperty> Properties { get; }
        ICmisObject UpdateProperties(IDictionary<string, object> properties);
        ICmisObject Rename(string newName);
        void ApplyPolicy(params IObjectId[] policyIds);
        void Delete(bool allVersions);
    }

    public interface IDocument : ICmisObject
    {
    }

    public interface IFolder : ICmisObject
    {
        string Path { get; }
        IDocument CreateDocument(IDictionary<string, object> properties, ContentStream contentStream, VersioningState? versioningState);
        IFolder CreateFolder(IDictionary<string, object> properties);
        IObjectId CreatePolicy(IDictionary<string, object> properties);
        IList<string> DeleteTree(bool allVersions, UnfileObject? unfile, bool continueOnFailure);
    }
}
