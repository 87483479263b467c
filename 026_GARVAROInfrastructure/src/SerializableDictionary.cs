using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GARVARO.Infrastructure
{
    /// <summary> Class of dictionary that can be included in serialized objects </summary>
    public class SerializableDictionary<TKey, TValue>
    : System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// IXmlSerializable requires this member; null means no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        { return null; }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            try
            {                
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

                // Read before Read(), which moves past the wrapper element. An empty element has
                // no end tag to consume.
                bool wasEmpty = reader.IsEmptyElement;
                reader.Read();

                if (wasEmpty)
                    return;

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Each entry is item > key, value, each wrapping serializer output, matching
                    // WriteXml.
                    reader.ReadStartElement("item");
                    try
                    {
                        reader.ReadStartElement("key");
                        TKey key = (TKey)keySerializer.Deserialize(reader);
                        reader.ReadEndElement();

                        reader.ReadStartElement("value");
                        TValue value = (TValue)valueSerializer.Deserialize(reader);
                        reader.ReadEndElement();
                        
                        // If a key repeats, TryAdd keeps the first value read.
                        this.TryAdd(key, value);

                        reader.ReadEndElement();
                        reader.MoveToContent();                        
                    }
                    catch
                    {
                        // A malformed item is skipped by jumping to the next item start, dropping
                        // whatever part of it was read.
                        reader.ReadToFollowing("item");
                    }
                }
                reader.ReadEndElement();
            }
            catch (Exception ex)
            {
                // Other failures are logged, not thrown, so the dictionary keeps the items read so
                // far.
                Logger.LogException(ex, true);
            }            
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // A snapshot copy so enumeration and the value lookups see one consistent set while
            // other threads change the dictionary.
            var dico = new Dictionary<TKey, TValue>(this);
            foreach (TKey key in dico.Keys)
            {
                // Only the items are written; the caller writes the enclosing element.
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = dico[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    };
}
