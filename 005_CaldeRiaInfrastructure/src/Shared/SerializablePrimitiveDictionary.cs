using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Dictionary of int keys and string values that XmlSerializer can store, as
    /// &lt;item key="1"&gt;value&lt;/item&gt; elements.
    /// </summary>
    [Serializable]
    public class SerializablePrimitiveDictionary : Dictionary<int, string>, IXmlSerializable
    {
        public SerializablePrimitiveDictionary()
        {
        }

        protected SerializablePrimitiveDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "item")
                {
                    int key = XmlConvert.ToInt32(reader.GetAttribute("key"));
                    string value = reader.ReadElementContentAsString();
                    this[key] = value;
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<int, string> pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("key", XmlConvert.ToString(pair.Key));
                writer.WriteString(pair.Value ?? string.Empty);
                writer.WriteEndElement();
            }
        }
    }
}
