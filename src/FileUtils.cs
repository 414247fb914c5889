using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Saves an object as JSON (its public fields and readable public properties) and reads it back
/// into the same type. Reading sets what the JSON holds, including read-only fields and
/// properties with private setters, and makes objects without a parameterless constructor
/// without running one, so record classes such as ClueRecodeManager's round-trip.
/// </summary>
public static class FileUtils
{
    private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static void SaveJsonFile(string path, object obj)
    {
        File.WriteAllText(path, JsonSerializer.Serialize(obj, obj.GetType(), options));
    }

    /// <summary>The object stored at path, or null when there is no file.</summary>
    public static T LoadObjectToFile<T>(string path) where T : class
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return (T)Read(JsonNode.Parse(File.ReadAllText(path)), typeof(T));
    }

    private static object Read(JsonNode node, Type type)
    {
        if (node == null)
        {
            return null;
        }
        if (node is JsonValue)
        {
            return node.Deserialize(type, options);
        }
        if (type.IsArray)
        {
            var items = node.AsArray();
            var array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(Read(items[i], type.GetElementType()), i);
            }
            return array;
        }
        var dictionaryType = GenericInterface(type, typeof(System.Collections.Generic.IDictionary<,>));
        if (dictionaryType != null)
        {
            var args = dictionaryType.GetGenericArguments();
            var dictionary = (IDictionary)Activator.CreateInstance(type);
            foreach (var pair in node.AsObject())
            {
                // JSON keys are strings: "12" back to an int key, a name back to an enum key.
                var key = args[0].IsEnum ? Enum.Parse(args[0], pair.Key) : Convert.ChangeType(pair.Key, args[0], CultureInfo.InvariantCulture);
                dictionary[key] = Read(pair.Value, args[1]);
            }
            return dictionary;
        }
        var listType = GenericInterface(type, typeof(System.Collections.Generic.IList<>));
        if (listType != null)
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in node.AsArray())
            {
                list.Add(Read(item, listType.GetGenericArguments()[0]));
            }
            return list;
        }

        var obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true)
            : RuntimeHelpers.GetUninitializedObject(type);
        foreach (var pair in node.AsObject())
        {
            var field = type.GetField(pair.Key, BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
            {
                field.SetValue(obj, Read(pair.Value, field.FieldType));
                continue;
            }
            var setter = type.GetProperty(pair.Key, BindingFlags.Instance | BindingFlags.Public)?.GetSetMethod(true);
            if (setter != null)
            {
                setter.Invoke(obj, new[] { Read(pair.Value, setter.GetParameters()[0].ParameterType) });
            }
        }
        return obj;
    }

    private static Type GenericInterface(Type type, Type definition)
    {
        return type.GetInterfaces().Concat(new[] { type })
            .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == definition);
    }
}
