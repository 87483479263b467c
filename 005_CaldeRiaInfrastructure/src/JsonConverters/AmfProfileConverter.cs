/*
 * Deserializes JSON into the concrete AmfProfileWrapper subclass named by the object's "_amfType"
 * property. ReadJson buffers the whole object and reads the discriminator. It then creates an
 * empty instance of the matching wrapper and lets the serializer fill that instance from the
 * buffered JSON. A missing discriminator, or an AmfType value with no case, falls back to the S9
 * wrapper. Writing is left to the serializer's default handling, because the converter declares
 * CanWrite false.
 */
using System;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL3p;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL7;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT9p;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.JsonConverters
{
    /// <summary>
    /// JSON converter to serialize AmfProfileWrapper classes
    /// Needed to set amfType properly...
    /// </summary>
    public class AmfProfileConverter : JsonConverter
    {
        /// <summary>
        /// We can only handle AmfProfileWrapper and its decendants
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // True for AmfProfileWrapper and every type derived from it, so the serializer routes
            // both the base type and each concrete wrapper through ReadJson.
            return typeof(AmfProfileWrapper).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// objectType and existingValue are not used. The returned class depends only on the JSON
        /// content, so the same payload yields the same wrapper whichever declared type is being
        /// read.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            AmfProfileWrapper profileWrapper;

            // Loading the object into a JObject consumes it from the reader, so the discriminator
            // can be inspected before any type is chosen. The reader must be positioned on a JSON
            // object for the load to succeed.
            var jObject = JObject.Load(reader);
            // The property name is matched exactly, including the leading underscore and the case.
            // If the property is absent, the null-conditional yields null. Otherwise its value is
            // converted to AmfType with a default serializer, not the one passed in.
            var type = jObject["_amfType"]?.ToObject<AmfType>();
            if (type != null)
            {
                // Each AmfType maps to one wrapper class; for example, a discriminator converting
                // to AmfType.AntminerS19j creates an AmfProfileWrapperS19j. A new AmfType member
                // needs its own case here, or its profiles are read as S9 wrappers.
                switch (type)
                {
                    case AmfType.AntminerL3p:
                        profileWrapper = new AmfProfileWrapperL3p();
                        break;
                    case AmfType.AntminerS9:
                        profileWrapper = new AmfProfileWrapperS9();
                        break;
                    case AmfType.AntminerS9Dual:
                        profileWrapper = new AmfProfileWrapperS9Dual();
                        break;
                    case AmfType.AntminerS17:
                        profileWrapper = new AmfProfileWrapperS17();
                        break;
                    case AmfType.AntminerS17p:
                        profileWrapper = new AmfProfileWrapperS17p();
                        break;
                    case AmfType.AntminerT9p:
                        profileWrapper = new AmfProfileWrapperT9p();
                        break;
                    case AmfType.AntminerT17:
                        profileWrapper = new AmfProfileWrapperT17();
                        break;
                    case AmfType.AntminerT17p:
                        profileWrapper = new AmfProfileWrapperT17p();
                        break;
                    case AmfType.AntminerS19:
                        profileWrapper = new AmfProfileWrapperS19();
                        break;
                    case AmfType.AntminerS19j:
                        profileWrapper = new AmfProfileWrapperS19j();
                        break;
                    case AmfType.AntminerS19jp:
                        profileWrapper = new AmfProfileWrapperS19jp();
                        break;
                    case AmfType.AntminerS19p:
                        profileWrapper = new AmfProfileWrapperS19p();
                        break;
                    case AmfType.AntminerT19:
                        profileWrapper = new AmfProfileWrapperT19();
                        break;
                    case AmfType.AntminerT19h:
                        profileWrapper = new AmfProfileWrapperT19h();
                        break;

                    case AmfType.AntminerS19plus:
                        profileWrapper = new AmfProfileWrapperS19plus();
                        break;
                    case AmfType.AntminerS19i:
                        profileWrapper = new AmfProfileWrapperS19i();
                        break;
                    case AmfType.AntminerS19_88:
                        profileWrapper = new AmfProfileWrapperS19_88();
                        break;
                    case AmfType.AntminerS19_126:
                        profileWrapper = new AmfProfileWrapperS19_126();
                        break;
                    case AmfType.AntminerS19a:
                        profileWrapper = new AmfProfileWrapperS19a();
                        break;
                    case AmfType.AntminerS19ap:
                        profileWrapper = new AmfProfileWrapperS19ap();
                        break;

                    case AmfType.AntminerS19jpa:
                        profileWrapper = new AmfProfileWrapperS19jpa();
                        break;
                    case AmfType.AntminerS19pa:
                        profileWrapper = new AmfProfileWrapperS19pa();
                        break;
                    case AmfType.AntminerS19xp:
                        profileWrapper = new AmfProfileWrapperS19xp();
                        break;
                    case AmfType.AntminerS19jpp:
                        profileWrapper = new AmfProfileWrapperS19jpp();
                        break;

                    case AmfType.AntminerS19h:
                        profileWrapper = new AmfProfileWrapperS19h();
                        break;
                    case AmfType.AntminerS19ph:
                        profileWrapper = new AmfProfileWrapperS19ph();
                        break;
                    case AmfType.AntminerS19pph:
                        profileWrapper = new AmfProfileWrapperS19pph();
                        break;
                    case AmfType.AntminerS19kp:
                        profileWrapper = new AmfProfileWrapperS19kp();
                        break;
                    case AmfType.AntminerS19xph:
                        profileWrapper = new AmfProfileWrapperS19xph();
                        break;
                    case AmfType.AntminerS19jplus:
                        profileWrapper = new AmfProfileWrapperS19jplus();
                        break;

                    case AmfType.AntminerL7:
                        profileWrapper = new AmfProfileWrapperL7();
                        break;

                    case AmfType.AntminerS21:
                        profileWrapper = new AmfProfileWrapperS21();
                        break;
                    case AmfType.AntminerS21h:
                        profileWrapper = new AmfProfileWrapperS21h();
                        break;
                    case AmfType.AntminerT21:
                        profileWrapper = new AmfProfileWrapperT21();
                        break;
                    // Any AmfType value without a case above is read as an S9 wrapper, the same
                    // fallback used when the property is missing, so reading does not fail on it.
                    default:
                        profileWrapper = new AmfProfileWrapperS9();
                        break;
                };
            }
            else
                profileWrapper = new AmfProfileWrapperS9();
            // A fresh reader over the buffered JObject is needed because the original reader has
            // already moved past the object. Populate copies the properties onto the instance
            // already created, using the serializer's settings and converters for nested members.
            // That populated wrapper is what ReadJson returns.
            serializer.Populate(jObject.CreateReader(), profileWrapper);
            return profileWrapper;
        }

        /// <summary>
        /// With CanWrite false the serializer does not call WriteJson and writes these wrappers
        /// with its default contract-based serialization.
        /// </summary>
        public override bool CanWrite => false;

        /// <summary>
        /// Not reached through the serializer while CanWrite is false; calling it directly throws
        /// NotImplementedException.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
