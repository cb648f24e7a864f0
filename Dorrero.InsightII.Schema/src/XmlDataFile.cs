using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.Schema
{
    /// <summary>
    /// Reads, writes and validates the XML files of the schema classes. The schema a file is
    /// validated against is exported from the classes themselves, so it always matches what
    /// the readers deserialize.
    /// </summary>
    internal static class XmlDataFile
    {
        /// <summary>
        /// Exported schema per root type, built on first use.
        /// </summary>
        private static readonly Dictionary<Type, XmlSchemaSet> _schemaSets = new Dictionary<Type, XmlSchemaSet>();

        /// <summary>
        /// Checks the file against the schema of the root type. A malformed or invalid file throws
        /// SchemaValidationFailedException with the reader's error as InnerException.
        /// </summary>
        internal static void Validate(Type rootType, string fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, XmlResolver = null };
            settings.Schemas.Add(GetSchemaSet(rootType));
            try
            {
                using (XmlReader reader = XmlReader.Create(fileName, settings))
                {
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (XmlException exception)
            {
                throw new SchemaValidationFailedException(string.Format("File {0} is not a valid {1} file.", fileName, rootType.Name), exception);
            }
            catch (XmlSchemaException exception)
            {
                throw new SchemaValidationFailedException(string.Format("File {0} is not a valid {1} file.", fileName, rootType.Name), exception);
            }
        }

        /// <summary>
        /// Deserializes the whole file.
        /// </summary>
        internal static T Read<T>(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Serializes the data to the file, replacing it.
        /// </summary>
        internal static void Write<T>(string fileName, T data)
        {
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }

        private static XmlSchemaSet GetSchemaSet(Type rootType)
        {
            lock (_schemaSets)
            {
                XmlSchemaSet schemaSet;
                if (!_schemaSets.TryGetValue(rootType, out schemaSet))
                {
                    XmlSchemas schemas = new XmlSchemas();
                    new XmlSchemaExporter(schemas).ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(rootType));
                    schemaSet = new XmlSchemaSet();
                    foreach (XmlSchema schema in schemas)
                    {
                        schemaSet.Add(schema);
                    }
                    schemaSet.Compile();
                    _schemaSets[rootType] = schemaSet;
                }
                return schemaSet;
            }
        }
    }
}
