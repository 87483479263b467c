using System;
using System.IO;
using ProtoBuf.Meta;

namespace BriraRex.IntelliCom.Serialize
{
    /// <summary>
    /// Serializes message content and headers with protobuf, through the type model that the
    /// application sets (its contracts), or the default model until one is set.
    /// </summary>
    public static class ProtoBufferSerializer
    {
        private static TypeModel typeModel = RuntimeTypeModel.Default;

        public static TypeModel TypeModel
        {
            get { return typeModel; }
        }

        public static void SetRuntimeTypeModel(TypeModel model)
        {
            typeModel = model ?? throw new ArgumentNullException("model");
        }

        public static byte[] Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                typeModel.Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] buffer, int offset, int count)
        {
            using (var stream = new MemoryStream(buffer, offset, count, false))
            {
                return (T)typeModel.Deserialize(stream, null, typeof(T));
            }
        }
    }
}
