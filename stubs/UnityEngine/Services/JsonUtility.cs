// Stand-in for UnityEngine.JsonUtility, on Unity's rules: the fields saved are public or [SerializeField]
// instance fields, not [NonSerialized], static or readonly, base-class fields first, of a serializable
// type: primitives, strings, enums (as numbers), [Serializable] classes and structs, UnityEngine structs
// (Vector3, Color... as objects of their fields), and one-level arrays and List<T> of these. Nesting
// stops at depth 10. UnityEngine.Object references are written as {"instanceID": id} and are not read
// back from JSON (the field keeps its value). ISerializationCallbackReceiver is called on each object.
// Reading keeps the value of every field the JSON does not name.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache =
            new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonWriterOptions options = new JsonWriterOptions();
            options.Indented = prettyPrint;
            options.IndentSize = 4;
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            options.SkipValidation = true;
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = NewInstance(type);
            using (JsonDocument document = Parse(json))
            {
                return ReadObject(document.RootElement, type, target, 0);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            using (JsonDocument document = Parse(json))
            {
                ReadObject(document.RootElement, objectToOverwrite.GetType(), objectToOverwrite, 0);
            }
        }

        // Which fields are saved

        private static FieldInfo[] SavedFields(Type type)
        {
            return fieldCache.GetOrAdd(type, t =>
            {
                List<Type> chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && !IsEngineObjectType(c); c = c.BaseType)
                {
                    chain.Insert(0, c);
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                foreach (Type c in chain)
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (FieldInfo f in c.GetFields(flags))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        {
                            continue;
                        }
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        {
                            continue;
                        }
                        if (IsSavedType(f.FieldType, true))
                        {
                            fields.Add(f);
                        }
                    }
                }
                return fields.ToArray();
            });
        }

        // Unity's own UnityEngine.Object classes (Object, Component, MonoBehaviour, ScriptableObject...)
        // hold no saved fields of the game's.
        private static bool IsEngineObjectType(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
        }

        private static bool IsSavedType(Type type, bool allowCollection)
        {
            if (IsPlain(type) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return allowCollection && IsSavedType(element, false);
            }
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || type.IsPointer
                || typeof(Delegate).IsAssignableFrom(type) || type == typeof(object))
            {
                return false;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System"))
            {
                return false;
            }
            if (type.IsValueType && type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                return true;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsPlain(Type type)
        {
            return (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr)) || type == typeof(string) || type.IsEnum;
        }

        // The element type of a one-dimensional array or a List<T>, else null.
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Writing

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            writer.WriteStartObject();
            foreach (FieldInfo f in SavedFields(obj.GetType()))
            {
                if (depth >= MaxDepth && !IsPlain(f.FieldType))
                {
                    continue;
                }
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.FieldType, f.GetValue(obj), depth + 1);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue(value == null ? "" : (string)value);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    writer.WriteRawValue(d.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
                }
                else if (type == typeof(float))
                {
                    writer.WriteNumberValue((float)value);
                }
                else
                {
                    writer.WriteNumberValue(d);
                }
            }
            else if (type == typeof(char))
            {
                writer.WriteNumberValue((int)(char)value);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                Object reference = value as Object;
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", reference == null ? 0 : reference.GetInstanceID());
                writer.WriteEndObject();
            }
            else if (ElementType(type) != null)
            {
                Type element = ElementType(type);
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, element, item, depth);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteObject(writer, value ?? NewInstance(type), depth);
            }
        }

        // Reading

        private static JsonDocument Parse(string json)
        {
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.AllowTrailingCommas = true;
            options.CommentHandling = JsonCommentHandling.Skip;
            try
            {
                JsonDocument document = JsonDocument.Parse(json, options);
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    document.Dispose();
                    throw new ArgumentException("JSON must represent an object type.");
                }
                return document;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        private static object ReadObject(JsonElement element, Type type, object target, int depth)
        {
            foreach (FieldInfo f in SavedFields(type))
            {
                JsonElement property;
                if (!element.TryGetProperty(f.Name, out property))
                {
                    continue;
                }
                object value;
                if (TryRead(property, f.FieldType, f.GetValue(target), depth + 1, out value))
                {
                    f.SetValue(target, value);
                }
            }
            ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
            return target;
        }

        private static bool TryRead(JsonElement e, Type type, object current, int depth, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                if (e.ValueKind != JsonValueKind.String)
                {
                    return false;
                }
                value = e.GetString();
                return true;
            }
            if (type == typeof(bool))
            {
                if (e.ValueKind != JsonValueKind.True && e.ValueKind != JsonValueKind.False)
                {
                    return false;
                }
                value = e.GetBoolean();
                return true;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number)
                {
                    return false;
                }
                try
                {
                    if (type == typeof(float))
                    {
                        value = (float)e.GetDouble();
                    }
                    else if (type == typeof(double))
                    {
                        value = e.GetDouble();
                    }
                    else
                    {
                        long whole;
                        if (!e.TryGetInt64(out whole))
                        {
                            whole = (long)e.GetDouble();
                        }
                        if (type.IsEnum)
                        {
                            value = Enum.ToObject(type, whole);
                        }
                        else if (type == typeof(char))
                        {
                            value = (char)whole;
                        }
                        else
                        {
                            value = Convert.ChangeType(whole, type);
                        }
                    }
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                List<object> items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object read;
                    if (!TryRead(item, element, null, depth, out read))
                    {
                        read = IsPlain(element) || element.IsValueType ? NewInstance(element) : (element == typeof(string) ? "" : null);
                        if (read == null && !typeof(Object).IsAssignableFrom(element))
                        {
                            read = NewInstance(element);
                        }
                    }
                    items.Add(read);
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    value = array;
                }
                else
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items)
                    {
                        list.Add(item);
                    }
                    value = list;
                }
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth)
            {
                return false;
            }
            value = ReadObject(e, type, current ?? NewInstance(type), depth);
            return true;
        }
    }
}
