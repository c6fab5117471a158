// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Storage), written from
// this library's calls: object storage over XML. A storage is an XML element: parameters are child
// elements holding their value as text, attributes are XML attributes, child objects and
// collections are child elements. Values are written and read with the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Dalledor.Storage
{
    [Flags]
    public enum SerializationFlags
    {
        None = 0,
        IgnoreVisibility = 1,
    }

    public interface IObjectStorageWriter
    {
        void WriteParameter<T>(string name, T value);

        void WriteAttribute<T>(string name, T value);

        IObjectStorageWriter BeginChildObject(string name);

        void EndChildObject(IObjectStorageWriter childWriter);

        void WriteCollection<T>(string name, string itemName, IEnumerable<T> items, Action<IObjectStorageWriter, T> writeItem);
    }

    public interface IObjectStorageReader
    {
        T TryReadParameter<T>(string name, T defaultValue);

        T TryReadAttribute<T>(string name, T defaultValue);

        T ReadAttribute<T>(string name);

        IObjectStorageReader TryGetChildStorage(string name);

        IEnumerable<IObjectStorageReader> GetChildStorages();
    }

    public static class XmlDataFormat
    {
        /// <summary>
        /// Reads an XML document; the reader handed to <paramref name="read" /> stands for the
        /// document, so its only child storage is the root element.
        /// </summary>
        public static T DeserializeFrom<T>(Stream stream, Func<IObjectStorageReader, T> read)
        {
            var document = new XmlDocument();
            document.Load(stream);
            return read(new XmlStorage(document));
        }

        /// <summary>
        /// Writes an XML document; the writer handed to <paramref name="write" /> stands for the
        /// document, so it takes exactly one child object as the root element.
        /// </summary>
        public static void SerializeTo(Stream stream, Action<IObjectStorageWriter> write)
        {
            var document = new XmlDocument();
            write(new XmlStorage(document));
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                document.Save(writer);
            }
        }

        private sealed class XmlStorage : IObjectStorageWriter, IObjectStorageReader
        {
            private readonly XmlNode _node;

            public XmlStorage(XmlNode node)
            {
                _node = node;
            }

            private XmlDocument Document => _node as XmlDocument ?? _node.OwnerDocument;

            private XmlElement AddElement(string name)
            {
                var element = Document.CreateElement(name);
                _node.AppendChild(element);
                return element;
            }

            private XmlElement FindElement(string name) =>
                _node.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == name);

            public void WriteParameter<T>(string name, T value) => AddElement(name).InnerText = Format(value);

            public void WriteAttribute<T>(string name, T value) => ((XmlElement)_node).SetAttribute(name, Format(value));

            public IObjectStorageWriter BeginChildObject(string name) => new XmlStorage(AddElement(name));

            public void EndChildObject(IObjectStorageWriter childWriter)
            {
                // Child elements are appended when begun, so there is nothing left to do.
            }

            public void WriteCollection<T>(string name, string itemName, IEnumerable<T> items, Action<IObjectStorageWriter, T> writeItem)
            {
                var collection = new XmlStorage(AddElement(name));
                foreach (var item in items)
                {
                    writeItem(collection.BeginChildObject(itemName), item);
                }
            }

            public T TryReadParameter<T>(string name, T defaultValue)
            {
                var element = FindElement(name);
                return element != null ? Parse<T>(element.InnerText) : defaultValue;
            }

            public T TryReadAttribute<T>(string name, T defaultValue)
            {
                var attribute = (_node as XmlElement)?.GetAttributeNode(name);
                return attribute != null ? Parse<T>(attribute.Value) : defaultValue;
            }

            public T ReadAttribute<T>(string name)
            {
                var attribute = (_node as XmlElement)?.GetAttributeNode(name);
                if (attribute == null)
                    throw new InvalidDataException($"Attribute '{name}' is missing on '{_node.Name}'.");
                return Parse<T>(attribute.Value);
            }

            public IObjectStorageReader TryGetChildStorage(string name)
            {
                var element = FindElement(name);
                return element != null ? new XmlStorage(element) : null;
            }

            public IEnumerable<IObjectStorageReader> GetChildStorages() =>
                _node.ChildNodes.OfType<XmlElement>().Select(e => new XmlStorage(e)).ToArray();

            private static string Format<T>(T value)
            {
                switch (value)
                {
                    case null: return string.Empty;
                    case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                    case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                    case IFormattable formattable: return formattable.ToString(null, CultureInfo.InvariantCulture);
                    default: return value.ToString();
                }
            }

            private static T Parse<T>(string text)
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text);
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
        }
    }
}
