/*
 * Provides two static utilities: scaling a color's hue, saturation and value, and turning a
 * serializable object into a Base64 string and back with BinaryFormatter. Serializing writes the
 * object graph into a memory stream and Base64-encodes its bytes. Deserializing decodes the string
 * and reads the graph back through a binder that resolves each type name and rejects any type
 * outside the core library, this class's assembly and the assembly of the requested type, and any
 * delegate type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using System.Reflection;

public class Helpers : MonoBehaviour
{
	/// <summary>
	/// Each factor multiplies the matching HSV component, so the defaults of 1 leave it unchanged;
	/// hue 0.5 on h = 0.6 gives 0.3. Unity's HSVToRGB returns alpha 1, so the input alpha is not
	/// carried over.
	/// </summary>
	public static Color ModifyColor(Color color, float hue = 1f, float saturation = 1f, float value = 1f) {
		Color.RGBToHSV(color, out float h, out float s, out float v);
		color = Color.HSVToRGB(hue * h, saturation * s, value * v);
		return color;
	}

	public static class BinaryFormatterExtensions
	{
		public static string SerializeToString<T>(T value)
		{
			var binaryFormatter = new BinaryFormatter();
			using (var memoryStream = new MemoryStream())
			{
				binaryFormatter.Serialize(memoryStream, value);
				memoryStream.Flush();
				// ToArray copies every byte written, whatever the stream position, so no rewind is
				// needed before encoding.
				return Convert.ToBase64String(memoryStream.ToArray());
			}
		}
		public static T DeserializeFromString<T>(string data)
		{
			var binaryFormatter = new BinaryFormatter();
			// The binder is set before Deserialize, so every type name in the stream is resolved
			// through BindToType.
			binaryFormatter.Binder = new RestrictedBinder(typeof(T).Assembly);
			var byteArray = Convert.FromBase64String(data);
			using (var memoryStream = new MemoryStream(byteArray))
			{
				return (T)binaryFormatter.Deserialize(memoryStream);
			}
		}

		sealed class RestrictedBinder : SerializationBinder
		{
			readonly Assembly targetAssembly;

			public RestrictedBinder(Assembly targetAssembly)
			{
				this.targetAssembly = targetAssembly;
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				// A name that cannot be resolved to a loaded type comes back null and stops
				// deserialization with an exception.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null)
				{
					throw new SerializationException("Unknown type: " + typeName);
				}

				Assembly assembly = type.Assembly;
				bool allowedAssembly = assembly == typeof(object).Assembly
					|| assembly == typeof(Helpers).Assembly
					|| assembly == targetAssembly;
				// Delegate types are refused even when their assembly is on the allowed list.
				if (!allowedAssembly || typeof(Delegate).IsAssignableFrom(type) || typeName.StartsWith("System.DelegateSerializationHolder"))
				{
					throw new SerializationException("Type not allowed: " + typeName);
				}

				return type;
			}
		}
	}
}
