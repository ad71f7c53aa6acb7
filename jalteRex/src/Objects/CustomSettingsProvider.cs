using System;
using System.Collections;
using System.Configuration;
using System.Reflection;
using System.Xml;
using System.Collections.Specialized;
using System.IO;
using jalteRex.Resources;
using NLog;

namespace jalteRex.Objects
{
    class CustomSettingsProvider : SettingsProvider
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public override void Initialize(string name, NameValueCollection config)
        {
            // Assigns the name of the custom configuration provider.  
            if (string.IsNullOrEmpty(name))
                name = "CustomSettingsProvider";

            // Calls the base class' Initialize method  
            base.Initialize(name, config);
        }

        #region overrides

        /// <summary>
        ///     Gets application name
        /// </summary>
        public override String ApplicationName
        {
            // The assembly name also becomes the XML root element name, so it must be a valid XML
            // name.
            get { return (Assembly.GetExecutingAssembly().GetName().Name); }
            // Setter ignored on purpose; the name always comes from the assembly.
            set { }
        }

        /// <summary>
        ///     gets the directory path of the calcDriveOutlookAddIn
        /// </summary>
        /// <returns></returns>
        private string GetDirPath()
        {
            return System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        private string GetConfigFilePath()
        {
            var dirPath = GetDirPath();
            // The settings file lives next to the add-in assembly, so that folder must be
            // writable.
            return dirPath + System.IO.Path.DirectorySeparatorChar + "ralvizaAddIn.config";
        }

        #region SettingsProvider Member Functions

        /// <summary>
        ///     Reads settings from file, if file is not present it will be created.
        /// </summary>
        /// <param name="context">Settings Context</param>
        /// <param name="propertyValues">Contains all Properties wich should be returned</param>
        /// <returns>Property Values read from config file</returns>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context,
            SettingsPropertyCollection propertyValues)
        {
            // Defaults are filled in first so every property still has a value if the file cannot
            // be read.
            var values = CreateValueCollection(propertyValues);
            // Must run before Load; a missing file would otherwise throw and leave only defaults.
            CreateConfigFileIfNotExists(propertyValues);
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(GetConfigFilePath());
                readSettings(values, xmlDocument);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Failed to read settings file");
            }

            return values;
        }

        /// <summary>
        ///     Reads all entries in  values from an xmlDocument
        /// </summary>
        /// <param name="values">Values to read</param>
        /// <param name="xmlDocument">Source of values</param>
        private void readSettings(SettingsPropertyValueCollection values, XmlDocument xmlDocument)
        {
            try
            {
                var root = xmlDocument.DocumentElement;
                foreach (SettingsPropertyValue value in values)
                {
                    // Application-scoped settings are never read from the file, so they always
                    // keep their defaults.
                    if (IsUserScoped(value.Property))
                        readSingleValue(xmlDocument, root, value);
                }
            }
            catch (XmlException exception)
            {
                ClassLogger.Error(exception, "Failed to read section from settings file");
            } 
        }
        #endregion
        /// <summary>
        ///     Reads value from xmlDocument and sets value.SerializedValue. If value was not found in xmlDocument, it will set
        ///     value.SerializedValue to value.PropertyValue, i.e. calling it will fill xmlDocument.
        /// </summary>
        /// <param name="value">Value to read from document, will be changed if found</param>
        /// <param name="xmlDocument">Document to read value from</param>
        /// <param name="root">Root node of document</param>
        private void readSingleValue(XmlDocument xmlDocument, XmlElement root, SettingsPropertyValue value)
        {
            try
            {
                // value is saved in serializevalue
                var foundValue = false;

                // search for existing value in xml
                foreach (XmlNode node in root.ChildNodes)
                {
                    // value found, use it
                    if (node.Name.Equals(value.Name))
                    {
                        foundValue = true;
                        // tempValue is assigned but never read.
                        var tempValue = value.SerializedValue;
                        var strValue = node.InnerText;
                        ClassLogger.Debug("Found Text '" + strValue + "'");
                        value.SerializedValue = strValue;
                        // Clearing Deserialized makes the base class rebuild PropertyValue from
                        // the new string on next access.
                        value.Deserialized = false;

                        // Only the first element with a matching name is used; later duplicates
                        // are ignored.
                        break;
                    }
                }
                ClassLogger.Debug("Child was found for  '"+value.Name +"' '" + foundValue + "'");
                // value not found, create new element and save value
                if (!foundValue)
                {
                    // A setting missing from an older file is appended with its current value and
                    // saved right away, so the file gains new settings without being recreated.
                    var element = xmlDocument.CreateElement(value.Name);
                    // Throws NullReferenceException when PropertyValue is null; only XmlException
                    // is caught here, so that reaches the outer catch in GetPropertyValues and
                    // stops the rest of the settings from being read.
                    var newValueStr = value.PropertyValue.ToString();
                    element.InnerText = newValueStr;
                    root.AppendChild(element);
                    xmlDocument.Save(GetConfigFilePath());

                    value.SerializedValue = newValueStr;
                    value.Deserialized = false;
                }
            }
            catch (XmlException exception)
            {
                ClassLogger.Error(exception, "Failed to read value from settings file");
            }
        }

        /// <summary>
        ///     Checks wether a settings file exists at save location, creates file with inital values from Settings.Designer if
        ///     not.
        /// </summary>
        /// <param name="properties"></param>
        private void CreateConfigFileIfNotExists(SettingsPropertyCollection properties)
        {
            if (File.Exists(GetConfigFilePath())) return;

            try
            {
                // The empty file is created first so a later Exists check sees it even if writing
                // the XML below fails; that failure leaves an empty file, which Load then rejects on
                // every read. If creating fails, the defaults stay.
                var stream = File.Create(GetConfigFilePath());
                stream.Close();

                var settings = new XmlWriterSettings();
                settings.Indent = true;
                using (var writer = XmlWriter.Create(GetConfigFilePath(), settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ApplicationName);
                    // Unlike writeValues, application-scoped defaults are written too.
                    foreach (SettingsProperty property in properties)
                    {
                        writer.WriteStartElement(property.Name);
                        var value = property.DefaultValue;
                        // A null DefaultValue throws here, outside the typed write, and is logged
                        // by the catch below.
                        if (string.IsNullOrEmpty(value.ToString()))
                        {
                            writer.WriteValue("");
                        }
                        else
                        {
                            writer.WriteValue(value);
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Failed creating config file");
            }
        }

        /// <summary>
        ///     Creates SettingPropertyValueCollection filled with default / invalid values
        /// </summary>
        /// <param name="propertyValues">Values to create value collection from</param>
        /// <returns>Filled collection</returns>
        private SettingsPropertyValueCollection CreateValueCollection(SettingsPropertyCollection propertyValues)
        {
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty setting in propertyValues)
            {
                // SerializedValue and PropertyValue both start at the default so an unread
                // property behaves as if the file held its default.
                var value = new SettingsPropertyValue(setting)
                {
                    IsDirty = false,
                    SerializedValue = setting.DefaultValue,
                    PropertyValue = setting.DefaultValue
                };
                values.Add(value);
            }

            return values;
        }

        /// <summary>
        ///     Writes all settings from the collection to file
        /// </summary>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propertyValues)
        {
            // Takes the parent of the add-in folder, not the add-in folder the file is written to.
            var dir = System.IO.Path.GetDirectoryName(GetDirPath());

            createDirIfNotExists(dir);
            try
            {
                var settings = new XmlWriterSettings();
                settings.Indent = true;

                using (var writer = XmlWriter.Create(GetConfigFilePath(), settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ApplicationName);
                    // Rewrites the whole file, so any element not in propertyValues is dropped.
                    writeValues(propertyValues, writer);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "Unable to save settings");
            }
        }

        #endregion

        /// <summary>
        /// Creates required settings directory if not exists
        /// </summary>
        /// <param name="dir">Directory to check / create</param>
        private static void createDirIfNotExists(string dir)
        {
            if (!Directory.Exists(dir))
            {
                ClassLogger.Info("Settings directory does not exist, creating it");
                try
                {
                    System.IO.Directory.CreateDirectory(dir);
                }
                catch (Exception e)
                {
                    ClassLogger.Error(e, "Failed to create directory " + dir);
                }
            }
        }

        /// <summary>
        ///     Writes values to xml document
        /// </summary>
        /// <param name="propertyValues">Values to write</param>
        /// <param name="writer">XmlWriter to write to</param>
        private void writeValues(SettingsPropertyValueCollection propertyValues, XmlWriter writer)
        {
            foreach (SettingsPropertyValue value in propertyValues)
            {
                if (!IsUserScoped(value.Property)) continue;
                // Null values are left out, so on the next read that setting is appended again
                // from its current value.
                if (value.SerializedValue == null) continue;

                writer.WriteStartElement(value.Name);
                writer.WriteValue(value.SerializedValue);
                ClassLogger.Trace("Value " + value.PropertyValue);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        ///     Checks if the property as an UserScopedSetting attribute
        /// </summary>
        private bool IsUserScoped(SettingsProperty property)
        {
            foreach (DictionaryEntry attribute in property.Attributes)
                if (attribute.Value.GetType() == typeof(UserScopedSettingAttribute))
                    return true;
            return false;
        }


    }
}
