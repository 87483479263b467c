/*
 * Static helpers around Json.NET: lenient numeric reads from JValue tokens, re-indenting JSON
 * text, camel-cased serialization with null properties omitted, and round trips through in-memory
 * streams. Many helpers swallow errors and return a fallback (0, the input text, null or
 * default(T)) instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BriraRex.Json
{
	public class JsonHelper
	{
		/// <summary>
		/// Returns 0 when the token is not a JValue, is empty or null, or fails to convert; for
		/// example, a JValue holding "abc" throws inside Value&lt;int&gt; and yields 0.
		/// </summary>
		public static int SafeGetInt(object obj)
		{
			int num = 0;
			if (IsValidJValue(obj))
			{
				try
				{
					num = (obj as JValue).Value<int>();
				}
				catch (Exception)
				{
				}
			}
			return num;
		}

		public static double SafeGetDouble(object obj)
		{
			double num = 0.0;
			if (IsValidJValue(obj))
			{
				try
				{
					num = (obj as JValue).Value<double>();
				}
				catch (Exception)
				{
				}
			}
			return num;
		}

		public static int GetInt(object obj)
		{
			return SafeGetInt(obj);
		}

		public static double GetDouble(object obj)
		{
			return SafeGetDouble(obj);
		}

		public static double ToDouble(object obj)
		{
			return SafeGetDouble(obj);
		}

		/// <summary>
		/// The value is read back as text, so a JSON null, an empty string and the literal text
		/// "null" are all rejected before any numeric conversion is tried.
		/// </summary>
		private static bool IsValidJValue(object s)
		{
			JValue jValue = s as JValue;
			if (jValue != null)
			{
				string text = jValue.Value<string>();
				if (!string.IsNullOrEmpty(text) && text != "null")
				{
					return true;
				}
			}
			return false;
		}

		public static string GetFormattedJson(JObject jObj)
		{
			StringBuilder stringBuilder = new StringBuilder();
			using (StringWriter w = new StringWriter(stringBuilder))
			{
				using (JsonTextWriter writer = new JsonTextWriter(w)
				{
					Formatting = Formatting.Indented,
					Indentation = 4
				})
				{
					new JsonSerializer().Serialize(writer, jObj);
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Only JSON objects are reformatted; an array or invalid text fails deserialization into
		/// JObject, and the input comes back unchanged. A null input returns an empty string.
		/// </summary>
		public static string GetFormattedJson(string jsonStr)
		{
			if (!string.IsNullOrEmpty(jsonStr))
			{
				try
				{
					string formattedJson = GetFormattedJson(JsonConvert.DeserializeObject<JObject>(jsonStr));
					if (!string.IsNullOrEmpty(formattedJson))
					{
						jsonStr = formattedJson;
					}
				}
				catch (Exception)
				{
				}
			}
			return jsonStr ?? string.Empty;
		}

		public static string SerializeJsonFormatted(object value, bool includeStringEnumConverter = false, bool indentFour = false)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				ContractResolver = new CamelCaseExceptDictionaryKeysResolver(),
				NullValueHandling = NullValueHandling.Ignore
			};
			if (includeStringEnumConverter)
			{
				settings.Converters.Add(new StringEnumConverter());
			}
			// This branch writes with four-space indentation through an invariant-culture writer;
			// the other branch uses Json.NET's default indented layout.
			if (indentFour)
			{
				StringBuilder sb = new StringBuilder(256);
				JsonSerializer serializer = JsonSerializer.CreateDefault(settings);
				using (StringWriter textWriter = new StringWriter(sb, CultureInfo.InvariantCulture))
				{
					using (JsonTextWriter writer = new JsonTextWriter(textWriter)
					{
						Formatting = Formatting.Indented,
						IndentChar = ' ',
						Indentation = 4
					})
					{
						serializer.Serialize(writer, value);
					}
				}
				return sb.ToString();
			}
			return JsonConvert.SerializeObject(value, Formatting.Indented, settings);
		}

		public static string SerializeJson(object value)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				ContractResolver = new CamelCasePropertyNamesContractResolver(),
				NullValueHandling = NullValueHandling.Ignore
			};
			return JsonConvert.SerializeObject(value, settings);
		}

		public static string SafeSerializeJson(object value)
		{
			try
			{
				return SerializeJson(value);
			}
			catch
			{
				// Callers get null instead of an exception, so they must check the result.
				return null;
			}
		}

		public static Dictionary<string, string> JarrayToDictionary(JArray jArray)
		{
			// Every element must be a JObject. Each one contributes its first property's name and
			// value, so [{"a":"1"},{"b":"2"}] becomes a→"1", b→"2". A duplicate name makes
			// ToDictionary throw, and a null array returns null.
			return jArray?.ToDictionary((JToken x) => ((JObject)x).Properties().First().Name, (JToken x) => ((IEnumerable<JToken>)x.Values()).First().Value<string>());
		}

		public static Stream SerializeObjectToStream(object value)
		{
			string s = SerializeJson(value);
			return SerializeToStream(s);
		}

		public static Stream SerializeToStream(string s)
		{
			MemoryStream memoryStream = new MemoryStream();
			// The writer is flushed but not disposed, because disposing it would also close the
			// MemoryStream. The caller owns the returned stream.
			StreamWriter streamWriter = new StreamWriter(memoryStream);
			streamWriter.Write(s);
			streamWriter.Flush();
			// Rewinding to the start lets the caller read the stream from the beginning without
			// seeking first.
			memoryStream.Position = 0L;
			return memoryStream;
		}

		public static T DeserializeFromStream<T>(Stream s)
		{
			// Disposing the StreamReader also closes the stream it wraps, so the caller cannot
			// reuse the stream after this call.
			using (StreamReader reader = new StreamReader(s))
			{
				using (JsonTextReader reader2 = new JsonTextReader(reader))
				{
					JsonSerializer jsonSerializer = new JsonSerializer();
					return jsonSerializer.Deserialize<T>(reader2);
				}
			}
		}

		public static T SafeDeserialize<T>(string value)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(value);
			}
			catch
			{
				// Any parse failure becomes default(T), which is null for reference types.
				return default(T);
			}
		}
	}
}
