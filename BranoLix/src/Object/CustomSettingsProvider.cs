/*
 * Stores .NET application settings as XML in a file named bfmAddInProxy.config, in the folder that
 * holds the executing assembly. Reading starts every property at its default, writes a file of
 * defaults if none exists, then overlays the user-scoped values found under a root element named
 * after the assembly. Saving rewrites the whole file with only the user-scoped values that have a
 * serialized value. File and XML errors are logged through NLog and never rethrown, so callers get
 * defaults or a skipped save rather than an exception.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Xml;
using NLog;

namespace BranoLix.Object
{
    internal class CustomSettingsProvider : SettingsProvider
    {
        /// <summary>
        /// One static logger is shared by every instance and by the static helpers.
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public override void Initialize(string name, NameValueCollection config)
        {
            // ProviderBase.Initialize rejects a null or empty name, so a fallback name is supplied
            // first.
            if (string.IsNullOrEmpty(name))
            {
                name = "CustomSettingsProvider";
            }

            base.Initialize(name, config);
        }

        public override string ApplicationName
        {
            // Reading and writing both use this as the root element name, so a file whose root has
            // another name fails ReadStartElement and leaves every value at its default. Assigned
            // names are discarded.
            get => Assembly.GetExecutingAssembly().GetName().Name;
            set { }
        }

        private string GetDirPath()
        {
            // CodeBase is a file URI, and LocalPath turns it into a filesystem path whose
            // directory is the one holding the assembly.
            return System.IO.Path.GetDirectoryName(
                new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        private string GetConfigFilePath()
        {
            var path = GetDirPath();
            return path + System.IO.Path.DirectorySeparatorChar + "bfmAddInProxy.config";
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context,
                                                                          SettingsPropertyCollection propertyValues)
        {
            // The collection is filled with defaults before the file is touched, so a value that
            // is missing from the file or fails to read keeps its default.
            var values = CreateValueCollection(propertyValues);
            // This must run before the reader opens the file, so that a first run finds a file of
            // defaults instead of failing to open one.
            CreateConfigFileIfNotExists(propertyValues);
            try
            {
                using (var xmlReader = XmlReader.Create(GetConfigFilePath()))
                {
                    readSettings(values, xmlReader);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Failed to read settings file");
            }

            return values;
        }

        private void readSettings(SettingsPropertyValueCollection values, XmlReader xmlReader)
        {
            try
            {
                // The root must be named after the assembly; each element is matched to its
                // property by name.
                xmlReader.ReadStartElement(ApplicationName);
                // MoveToContent skips whitespace and comments. The loop ends when it reaches the
                // root's end tag, so each pass handles exactly one child element.
                while (xmlReader.MoveToContent() == XmlNodeType.Element)
                {
                    var value = values[xmlReader.LocalName];
                    // Elements with unknown names, and those of properties without a user-scoped
                    // attribute, are skipped along with any children.
                    if (value != null && IsUserScoped(value.Property))
                    {
                        readSingleValue(xmlReader, value);
                    }
                    else xmlReader.Skip();
                }

                xmlReader.ReadEndElement();
            }
            catch (XmlException ex)
            {
                ClassLogger.Error(ex, "Failed to read section from settings file");
            }
        }

        private static void readSingleValue(XmlReader xmlReader, SettingsPropertyValue value)
        {
            try
            {
                xmlReader.ReadStartElement(value.Name);
                // The content comes back as text. Clearing Deserialized makes the value be
                // converted from SerializedValue to the property's type when PropertyValue is next
                // read.
                var setting = xmlReader.ReadContentAsObject();
                value.SerializedValue = setting;
                value.Deserialized = false;
                xmlReader.ReadEndElement();
            }
            catch (XmlException ex)
            {
                ClassLogger.Error(ex, "Failed to read value from settings file");
            }
        }

        private void CreateConfigFileIfNotExists(SettingsPropertyCollection properties)
        {
            if (!System.IO.File.Exists(GetConfigFilePath()))
            {
                try
                {
                    // The empty file is created and closed before XmlWriter opens it again. If
                    // writing then fails, an empty file stays behind and later reads log an XML
                    // error instead of recreating it; if creating fails, the defaults stay.
                    var fileStream = System.IO.File.Create(GetConfigFilePath());
                    fileStream.Close();
                    var xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Indent = true;
                    using (var xmlWriter = XmlWriter.Create(GetConfigFilePath(), xmlWriterSettings))
                    {
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement(ApplicationName);
                        // Unlike a save, this writes every property, including ones that are not
                        // user-scoped.
                        foreach (SettingsProperty property in properties)
                        {
                            xmlWriter.WriteStartElement(property.Name);
                            var value = property.DefaultValue;
                            // A null default, or one whose ToString is empty, becomes an element
                            // with empty content.
                            if (value == null || string.IsNullOrEmpty(value.ToString()))
                            {
                                xmlWriter.WriteValue("");
                            }
                            else
                            {
                                xmlWriter.WriteValue(value);
                            }

                            xmlWriter.WriteEndElement();
                        }

                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                    }
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Failed creating config file");
                }
            }
        }

        private SettingsPropertyValueCollection CreateValueCollection(SettingsPropertyCollection propertyValues)
        {
            var tempCollection = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in propertyValues)
            {
                // Each value starts with the property's default as both its serialized and its
                // live value.
                var val = new SettingsPropertyValue(property)
                {
                    IsDirty = false,
                    SerializedValue = property.DefaultValue,
                    PropertyValue = property.DefaultValue
                };
                tempCollection.Add(val);
            }

            return tempCollection;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propertyValues)
        {
            var dirPath = System.IO.Path.GetDirectoryName(GetDirPath());
            createDirIfNotExists(dirPath);
            try
            {
                var xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                // XmlWriter.Create replaces the existing file, so afterwards it holds only what
                // writeValues emits.
                using (var xmlWriter = XmlWriter.Create(GetConfigFilePath(), xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement(ApplicationName);
                    writeValues(propertyValues, xmlWriter);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Unable to save settings");
            }
        }

        private static void createDirIfNotExists(string dir)
        {
            if (!System.IO.Directory.Exists(dir))
            {
                ClassLogger.Info("Settings directory does not exist, creating it");
                try
                {
                    System.IO.Directory.CreateDirectory(dir);
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Failed to create directory " + dir);
                }
            }
        }

        private void writeValues(SettingsPropertyValueCollection propertyValues, XmlWriter writer)
        {
            // For example, given one application-scoped property, one user-scoped property with a
            // null SerializedValue and one loaded user-scoped property, only the third gets an
            // element.
            foreach (SettingsPropertyValue value in propertyValues)
            {
                if (!IsUserScoped(value.Property)) continue; //make sure we only write user scoped values
                if (value.SerializedValue == null) continue; //value has not been loaded
                writer.WriteStartElement(value.Name);
                writer.WriteValue(value.SerializedValue);
                // The trace logs the live value, not the serialized text just written.
                ClassLogger.Trace("Value " + value.PropertyValue);
                writer.WriteEndElement();
            }
        }

        private bool IsUserScoped(SettingsProperty property)
        {
            foreach (DictionaryEntry attribute in property.Attributes)
            {
                // The type check is an exact comparison, so a subclass of
                // UserScopedSettingAttribute does not count. The first match returns true, and a
                // property with no attributes returns false.
                if (attribute.Value.GetType() == typeof(UserScopedSettingAttribute)) return true;
            }

            return false;
        }
    }
}
