// Stand-in for the Unity engine (UnityEngine): JSON to serializable objects, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Fills public fields and [SerializeField] private ones of [Serializable] classes and structs:
	/// numbers, bools, strings, enums (as numbers), nested objects, arrays and List&lt;T&gt;. A
	/// field missing from the JSON, or given null, keeps the value the class gave it. Fields of
	/// engine object types are left alone.
	/// </summary>
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON parse error: the root must be an object.");
				}
				// Unity throws ArgumentException for MonoBehaviour and ScriptableObject types
				// here; this stub has no such check.
				object target = Activator.CreateInstance(type, true);
				Fill(target, document.RootElement);
				return target;
			}
		}

		private static void Fill(object target, JsonElement json)
		{
			for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					if (json.TryGetProperty(field.Name, out JsonElement value) && Read(field.FieldType, value, field.GetValue(target), out object result))
					{
						field.SetValue(target, result);
					}
				}
			}
		}

		private static bool Read(Type type, JsonElement json, object current, out object result)
		{
			result = null;
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					if (type != typeof(string)) return false;
					result = json.GetString();
					return true;

				case JsonValueKind.True:
				case JsonValueKind.False:
					if (type != typeof(bool)) return false;
					result = json.GetBoolean();
					return true;

				case JsonValueKind.Number:
					if (type.IsEnum)
					{
						result = Enum.ToObject(type, json.GetInt64());
						return true;
					}
					if (!type.IsPrimitive || type == typeof(bool) || type == typeof(char)) return false;
					result = json.TryGetInt64(out long whole)
						? Convert.ChangeType(whole, type, CultureInfo.InvariantCulture)
						: Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
					return true;

				case JsonValueKind.Array:
					Type element = type.IsArray ? type.GetElementType()
						: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
					if (element == null) return false;
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
					foreach (JsonElement item in json.EnumerateArray())
					{
						list.Add(Read(element, item, null, out object value) ? value : Default(element));
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(element, list.Count);
						list.CopyTo(array, 0);
						list = array;
					}
					result = list;
					return true;

				case JsonValueKind.Object:
					if (type.IsPrimitive || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return false;
					if (!type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace != "UnityEngine") return false;
					result = current ?? Activator.CreateInstance(type, true);
					Fill(result, json);
					return true;

				default:
					return false;
			}
		}

		private static object Default(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
