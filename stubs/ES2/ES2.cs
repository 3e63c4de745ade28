// Stand-in for Easy Save 2: keys "file?tag=name" or "file", one JSON file per file name under persistentDataPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES2
{
    static Dictionary<Type, ES2Type> userTypes;

    /// <summary>
    /// Each save rewrites the whole file as indented JSON text; Easy Save 2 writes its own binary
    /// format instead.
    /// </summary>
    public static void Save<T>(T value, string key)
    {
        var (path, tag) = Parse(key);
        var file = tag != null && File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        file[tag ?? ""] = ToToken(typeof(T), value);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToString());
    }

    public static T Load<T>(string key)
    {
        var (path, tag) = Parse(key);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: no file for " + key, path);
        var token = JObject.Parse(File.ReadAllText(path))[tag ?? ""];
        if (token == null) throw new KeyNotFoundException("ES2: no tag for " + key);
        return (T)FromToken(typeof(T), token);
    }

    public static bool Exists(string key)
    {
        var (path, tag) = Parse(key);
        if (!File.Exists(path)) return false;
        return tag == null || JObject.Parse(File.ReadAllText(path))[tag] != null;
    }

    public static void Delete(string key)
    {
        var (path, tag) = Parse(key);
        if (!File.Exists(path)) return;
        if (tag == null) { File.Delete(path); return; }
        var file = JObject.Parse(File.ReadAllText(path));
        file.Remove(tag);
        File.WriteAllText(path, file.ToString());
    }

    static (string, string) Parse(string key)
    {
        // Everything after "?tag=" becomes the tag name. Easy Save 2's other key parameters, such
        // as encrypt and password, are not recognised here and end up inside the tag.
        var i = key.IndexOf("?tag=", StringComparison.Ordinal);
        var file = i < 0 ? key : key.Substring(0, i);
        return (Path.Combine(Application.persistentDataPath, file), i < 0 ? null : key.Substring(i + 5));
    }

    internal static JToken ToToken(Type t, object v)
    {
        if (v == null) return JValue.CreateNull();
        if (t.IsEnum) return new JValue(Convert.ToInt64(v));
        if (t.IsPrimitive || t == typeof(string)) return new JValue(v);
        if (t == typeof(DateTime)) return new JValue(((DateTime)v).ToBinary());
        if (t == typeof(Vector2)) { var p = (Vector2)v; return new JArray(p.x, p.y); }
        if (t.IsArray && t.GetArrayRank() == 2)
        {
            var a = (Array)v;
            var rows = new JArray();
            for (int x = 0; x < a.GetLength(0); x++)
            {
                var row = new JArray();
                for (int y = 0; y < a.GetLength(1); y++) row.Add(ToToken(t.GetElementType(), a.GetValue(x, y)));
                rows.Add(row);
            }
            return rows;
        }
        var e = ElementOf(t);
        if (e != null) return new JArray(((IEnumerable)v).Cast<object>().Select(o => ToToken(e, o)));
        var w = new ES2Writer();
        TypeOf(t).Write(v, w);
        return w.tokens;
    }

    internal static object FromToken(Type t, JToken tok)
    {
        if (tok.Type == JTokenType.Null) return null;
        if (t.IsEnum) return Enum.ToObject(t, (long)tok);
        if (t.IsPrimitive || t == typeof(string)) return tok.ToObject(t);
        if (t == typeof(DateTime)) return DateTime.FromBinary((long)tok);
        if (t == typeof(Vector2)) return new Vector2((float)tok[0], (float)tok[1]);
        if (t.IsArray && t.GetArrayRank() == 2)
        {
            var rows = (JArray)tok;
            var w = rows.Count == 0 ? 0 : ((JArray)rows[0]).Count;
            var a = Array.CreateInstance(t.GetElementType(), rows.Count, w);
            for (int x = 0; x < rows.Count; x++)
                for (int y = 0; y < w; y++) a.SetValue(FromToken(t.GetElementType(), rows[x][y]), x, y);
            return a;
        }
        var e = ElementOf(t);
        if (e != null)
        {
            var c = Activator.CreateInstance(t);
            var add = t.GetMethod("Add");
            foreach (var item in tok) add.Invoke(c, new[] { FromToken(e, item) });
            return c;
        }
        return TypeOf(t).Read(new ES2Reader((JArray)tok));
    }

    static Type ElementOf(Type t)
    {
        if (!t.IsGenericType) return null;
        var g = t.GetGenericTypeDefinition();
        // Only List and HashSet are saved as collections in this stub. Easy Save 2 also saves
        // other collections, such as Dictionary, directly.
        return g == typeof(List<>) || g == typeof(HashSet<>) ? t.GetGenericArguments()[0] : null;
    }

    static ES2Type TypeOf(Type t)
    {
        if (userTypes == null || !userTypes.ContainsKey(t))
        {
            userTypes = new Dictionary<Type, ES2Type>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                foreach (var ut in types)
                    if (ut.IsSubclassOf(typeof(ES2Type)) && !ut.IsAbstract && ut.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var es = (ES2Type)Activator.CreateInstance(ut);
                        userTypes[es.type] = es;
                    }
            }
        }
        // Any other type needs an ES2Type subclass with a parameterless constructor, or saving and
        // loading throw here; Easy Save 2 itself comes with types for more Unity values, such as
        // Vector3 and Color.
        if (!userTypes.TryGetValue(t, out var found)) throw new NotSupportedException("ES2: no ES2Type for " + t);
        return found;
    }
}
