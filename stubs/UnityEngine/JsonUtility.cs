// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of the fields Unity serializes (public and [SerializeField], not
// [NonSerialized]), with nested [Serializable] classes, arrays and lists; built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.WriteIndented = prettyPrint;
            return WriteObject(obj, 0).ToJsonString(options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // This stub builds any type, MonoBehaviour and ScriptableObject included, unlike
            // Unity, whose FromJson throws an ArgumentException for types derived from
            // UnityEngine.Object and leaves FromJsonOverwrite as the way to fill those.
            object result = Create(type);
            FromJsonOverwrite(json, result);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonObject node = JsonNode.Parse(json) as JsonObject;
            if (node == null)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            ReadFields(node, objectToOverwrite, 0);
        }

        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            return Activator.CreateInstance(type, true);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> levels = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour)
                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(ValueType); t = t.BaseType)
            {
                levels.Insert(0, t);
            }
            foreach (Type level in levels)
            {
                foreach (FieldInfo field in level.GetFields(Flags))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSupported(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSupported(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSupported(type.GetGenericArguments()[0]);
            }
            return !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && (type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine");
        }

        #region Writing

        private static JsonObject WriteObject(object obj, int depth)
        {
            ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            JsonObject node = new JsonObject();
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (IsSupported(field.FieldType))
                {
                    node[field.Name] = WriteValue(field.GetValue(obj), field.FieldType, depth);
                }
            }
            return node;
        }

        private static JsonNode WriteValue(object value, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                JsonObject reference = new JsonObject();
                reference["instanceID"] = Object.IsAlive((Object)value) ? ((Object)value).GetInstanceID() : 0;
                return reference;
            }
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? string.Empty);
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean:
                        return JsonValue.Create((bool)value);
                    case TypeCode.Single:
                        return JsonValue.Create((float)value);
                    case TypeCode.Double:
                        return JsonValue.Create((double)value);
                    case TypeCode.Char:
                        return JsonValue.Create((int)(char)value);
                    case TypeCode.UInt64:
                        return JsonValue.Create((ulong)value);
                    default:
                        return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
            }
            Type elementType = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
            if (elementType != null)
            {
                JsonArray array = new JsonArray();
                if (value != null && depth < MaxDepth)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        array.Add(WriteValue(item, elementType, depth + 1));
                    }
                }
                return array;
            }
            // Unity writes a default object where a serializable class is null.
            if (value == null)
            {
                value = Create(type);
            }
            return depth < MaxDepth ? WriteObject(value, depth + 1) : new JsonObject();
        }

        #endregion

        #region Reading

        private static void ReadFields(JsonObject node, object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                JsonNode value;
                if (!IsSupported(field.FieldType) || !node.TryGetPropertyValue(field.Name, out value))
                {
                    continue;
                }
                field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), depth));
            }
            ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        private static object ReadValue(JsonNode node, Type type, object current, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return current;
            }
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? null : current);
            }
            if (type == typeof(string))
            {
                return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                return node.GetValueKind() == JsonValueKind.String ? Enum.Parse(type, node.GetValue<string>(), true) : Enum.ToObject(type, ReadNumber(node, typeof(long)));
            }
            if (type.IsPrimitive)
            {
                return ReadNumber(node, type);
            }
            Type elementType = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
            if (elementType != null)
            {
                JsonArray array = node as JsonArray;
                int count = array == null ? 0 : array.Count;
                IList items = type.IsArray ? Array.CreateInstance(elementType, count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    object item = ReadValue(array[i], elementType, elementType.IsValueType ? Activator.CreateInstance(elementType) : null, depth + 1);
                    if (type.IsArray)
                    {
                        items[i] = item;
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
            JsonObject obj = node as JsonObject;
            if (obj == null || depth >= MaxDepth)
            {
                return current;
            }
            object target = current ?? Create(type);
            ReadFields(obj, target, depth + 1);
            return target;
        }

        private static object ReadNumber(JsonNode node, Type type)
        {
            JsonValueKind kind = node.GetValueKind();
            if (type == typeof(bool))
            {
                return kind == JsonValueKind.True || (kind == JsonValueKind.Number && node.GetValue<double>() != 0);
            }
            if (kind == JsonValueKind.True || kind == JsonValueKind.False)
            {
                return Convert.ChangeType(kind == JsonValueKind.True ? 1 : 0, type, CultureInfo.InvariantCulture);
            }
            if (kind == JsonValueKind.String)
            {
                return Convert.ChangeType(node.GetValue<string>(), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(char))
            {
                return (char)node.GetValue<int>();
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(node.GetValue<decimal>(), type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
