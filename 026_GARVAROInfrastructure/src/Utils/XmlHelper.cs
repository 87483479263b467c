using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GARVARO.Infrastructure.Utils
{
    public static class XmlHelper
    {
        public static string SerializeToString(object obj)
        {
            return SerializeToString(obj.GetType(), obj, false, true);
        }

        public static string SerializeToString(Type type, object obj, bool omitXmlDeclaration = false, bool indent = true)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = omitXmlDeclaration, Indent = indent };
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, settings))
                {
                    new XmlSerializer(type).Serialize(writer, obj);
                }
                return text.ToString();
            }
        }

        public static T DeserializeFromString<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary> serializer, when given, is used in place of one for the object's type. </summary>
        public static void SerializeToFile(object obj, string path, XmlSerializer serializer = null)
        {
            string tempPath = path + ".tmp";
            using (var writer = new StreamWriter(tempPath, false, new UTF8Encoding(false)))
            {
                (serializer ?? new XmlSerializer(obj.GetType())).Serialize(writer, obj);
            }
            if (File.Exists(path)) File.Delete(path);
            File.Move(tempPath, path);
        }

        /// <summary> The object stored in the file, or default when it is missing or unreadable. </summary>
        public static T DeserializeFromFile<T>(string path, XmlSerializer serializer = null)
        {
            try
            {
                if (!File.Exists(path)) return default(T);
                using (var reader = new StreamReader(path))
                {
                    return (T)(serializer ?? new XmlSerializer(typeof(T))).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "DeserializeFromFile " + path);
                return default(T);
            }
        }
    }
}
