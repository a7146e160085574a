// Replacement for BayatGames.SaveGameFree.SaveGame: one JSON file per identifier under Application.persistentDataPath.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        // Fields are included; a type that has public instance fields (Vector2, Color, the game's data
        // classes) is saved by its fields only, as Unity serializes, so computed properties stay out.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            if (info.Type.GetFields(BindingFlags.Public | BindingFlags.Instance).Length == 0) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
        }

        // Letters, digits, '.', '-' and '_' are kept; any other character becomes %XX per UTF-8 byte.
        static string PathOf(string identifier)
        {
            var name = new StringBuilder();
            foreach (byte c in Encoding.UTF8.GetBytes(identifier ?? ""))
            {
                if (c < 128 && (char.IsLetterOrDigit((char)c) || c == '.' || c == '-' || c == '_'))
                    name.Append((char)c);
                else name.Append('%').Append(c.ToString("X2"));
            }
            return Path.Combine(Application.persistentDataPath, name + ".json");
        }

        public static void Save<T>(string identifier, T obj)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(obj, options));
        }

        public static T Load<T>(string identifier) => Load(identifier, default(T));

        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = PathOf(identifier);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), options) : defaultValue;
        }

        public static bool Exists(string identifier) => File.Exists(PathOf(identifier));

        public static void Delete(string identifier)
        {
            string path = PathOf(identifier);
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
