// Stand-in for the Unity engine: the loader of plain object files (prefabs and the host's scene), as the
// README's "Plain object files" describes. Values are set before any message is sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class Loader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly string[] objectKeys = { "name", "active", "layer", "position", "rotation", "scale", "components", "children" };
        static readonly string[] prefabKeys = { "prefab", "name", "active", "position", "rotation", "scale" };

        readonly string file;
        readonly bool scene;
        readonly List<GameObject> roots = new List<GameObject>();
        readonly List<Action> fixups = new List<Action>();

        Loader(string file, bool scene) { this.file = file; this.scene = scene; }

        static JsonElement Parse(string file)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using var doc = JsonDocument.Parse(File.ReadAllText(file), options);
            return doc.RootElement.Clone();
        }

        // A prefab asset: built, never live.
        internal static GameObject LoadPrefab(string file)
        {
            var loader = new Loader(file, false);
            var root = loader.Entry(Parse(file), null, "");
            loader.roots.Add(root);
            loader.fixups.ForEach(f => f());
            return root;
        }

        internal static GameObject LoadObject(string file)
        {
            var root = LoadPrefab(file);
            Engine.MakeLive(root);
            return root;
        }

        internal static IList<GameObject> LoadScene(string file)
        {
            var loader = new Loader(file, true);
            var json = Parse(file);
            if (!json.TryGetProperty("objects", out var objects)) throw loader.Error("", "a scene file needs \"objects\"");
            foreach (var e in objects.EnumerateArray())
                loader.roots.Add(loader.Entry(e, null, e.TryGetProperty("name", out var n) ? n.GetString() : "?"));
            loader.fixups.ForEach(f => f());
            Engine.MakeLive(loader.roots.ToArray());
            return loader.roots;
        }

        Exception Error(string where, string message) => new InvalidDataException($"{file}: {where}: {message}");

        GameObject Entry(JsonElement e, Transform parent, string where)
        {
            GameObject go;
            if (e.TryGetProperty("prefab", out var prefab))
            {
                foreach (var p in e.EnumerateObject())
                    if (!prefabKeys.Contains(p.Name)) throw Error(where, $"unknown key '{p.Name}' in a prefab entry");
                var asset = Resources.Load(prefab.GetString()) as GameObject
                    ?? throw Error(where, $"prefab '{prefab.GetString()}' not found");
                go = Cloner.CloneTree(asset, new Dictionary<Object, Object>());
            }
            else
            {
                foreach (var p in e.EnumerateObject())
                    if (!objectKeys.Contains(p.Name)) throw Error(where, $"unknown key '{p.Name}'");
                go = new GameObject("GameObject", false);
            }
            var t = go.transform;
            t.SetParentRaw(parent);
            if (e.TryGetProperty("name", out var name)) go.name = name.GetString();
            if (e.TryGetProperty("active", out var active)) go.activeSelf = active.GetBoolean();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("position", out var pos)) t.lpos = (Vector3)Value(pos, typeof(Vector3), where, null);
            if (e.TryGetProperty("rotation", out var rot)) t.lrot = (Quaternion)Value(rot, typeof(Quaternion), where, null);
            if (e.TryGetProperty("scale", out var scale)) t.lscale = (Vector3)Value(scale, typeof(Vector3), where, null);

            if (e.TryGetProperty("components", out var comps))
                foreach (var ce in comps.EnumerateArray())
                {
                    string typeName = ce.TryGetProperty("type", out var tn) ? tn.GetString() : throw Error(where, "a component without \"type\"");
                    var type = FindType(typeName, where);
                    Component c = type == typeof(Transform) ? t : (Component)Activator.CreateInstance(type, true);
                    if (c != t) { c.go = go; go.components.Add(c); }
                    foreach (var p in ce.EnumerateObject())
                        if (p.Name != "type") Set(c, p.Name, p.Value, where + " " + typeName);
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray())
                {
                    string childName = ch.TryGetProperty("name", out var cn) ? cn.GetString() : "?";
                    Entry(ch, t, where == "" ? childName : where + "/" + childName);
                }
            return go;
        }

        void Set(object target, string member, JsonElement json, string where)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(member, Members);
                if (f != null && !f.IsStatic)
                {
                    f.SetValue(target, Value(json, f.FieldType, where + "." + member, v => f.SetValue(target, v)));
                    return;
                }
                var p = type.GetProperty(member, Members);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Value(json, p.PropertyType, where + "." + member, v => p.SetValue(target, v)));
                    return;
                }
            }
            throw Error(where, $"{target.GetType().Name} has no field or property '{member}'");
        }

        object Value(JsonElement e, Type t, string where, Action<object> assignLater)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (t == typeof(bool)) return e.GetBoolean();
                    break;
                case JsonValueKind.String:
                    if (t == typeof(string)) return e.GetString();
                    if (t.IsEnum) return Enum.Parse(t, e.GetString());
                    break;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
                    if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                    break;
                case JsonValueKind.Object:
                    if (e.TryGetProperty("ref", out var path))
                    {
                        string p = path.GetString();
                        fixups.Add(() => assignLater(Resolve(p, t, where)));
                        return t.IsValueType ? Activator.CreateInstance(t) : null;
                    }
                    if (e.TryGetProperty("asset", out var assetPath))
                    {
                        var asset = Resources.Load(assetPath.GetString()) ?? throw Error(where, $"asset '{assetPath.GetString()}' not found");
                        if (!t.IsInstanceOfType(asset)) throw Error(where, $"asset '{assetPath.GetString()}' is a {asset.GetType().Name}, not a {t.Name}");
                        return asset;
                    }
                    if (typeof(Object).IsAssignableFrom(t)) break;
                    object obj = Cloner.New(t);
                    foreach (var p in e.EnumerateObject()) Set(obj, p.Name, p.Value, where);
                    return obj;
                case JsonValueKind.Array:
                    var items = e.EnumerateArray().ToList();
                    float N(int i, float d = 0f) => i < items.Count ? items[i].GetSingle() : d;
                    if (t == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
                    if (t == typeof(Vector2)) return new Vector2(N(0), N(1));
                    if (t == typeof(Quaternion)) return Quaternion.Euler(new Vector3(N(0), N(1), N(2)));
                    if (t == typeof(Color)) return new Color(N(0), N(1), N(2), N(3, 1f));
                    if (t == typeof(Rect)) return new Rect(N(0), N(1), N(2), N(3));
                    if (t.IsArray)
                    {
                        var et = t.GetElementType();
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            int at = i;
                            arr.SetValue(Value(items[i], et, $"{where}[{i}]", v => arr.SetValue(v, at)), i);
                        }
                        return arr;
                    }
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var et = t.GetGenericArguments()[0];
                        var list = (IList)Activator.CreateInstance(t);
                        for (int i = 0; i < items.Count; i++)
                        {
                            int at = i;
                            list.Add(Value(items[i], et, $"{where}[{i}]", v => list[at] = v));
                        }
                        return list;
                    }
                    break;
            }
            throw Error(where, $"cannot read {e.GetRawText()} as a {t.Name}");
        }

        // A path from the file's root ("" is the root), or in a scene from a root's name.
        object Resolve(string path, Type t, string where)
        {
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            GameObject go = null;
            if (!scene) go = parts.Length == 0 ? roots[0] : roots[0].transform.FindChild(path)?.go;
            else if (parts.Length > 0)
            {
                var root = roots.FirstOrDefault(r => r.name == parts[0]);
                go = parts.Length == 1 ? root : root?.transform.FindChild(string.Join("/", parts.Skip(1)))?.go;
            }
            if (go == null) throw Error(where, $"ref '{path}' not found");
            if (t.IsInstanceOfType(go)) return go;
            if (typeof(Component).IsAssignableFrom(t))
                return go.GetComponent(t) ?? throw Error(where, $"ref '{path}' has no {t.Name}");
            throw Error(where, $"a ref cannot fill a {t.Name}");
        }

        Type FindType(string name, string where)
        {
            if (typeCache.TryGetValue(name, out var cached)) return cached;
            var found = Candidates(name);
            if (found.Count == 0)
            {
                try { Assembly.Load("Game"); } catch (IOException) { }
                found = Candidates(name);
            }
            if (found.Count == 0) throw Error(where, $"unknown component type '{name}'");
            if (found.Count > 1)
                throw Error(where, $"component type '{name}' is ambiguous: {string.Join(", ", found.Select(x => x.FullName))}");
            return typeCache[name] = found[0];
        }

        static List<Type> Candidates(string name)
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).Where(x => typeof(Component).IsAssignableFrom(x)).ToList();
            var full = all.Where(x => x.FullName == name).Distinct().ToList();
            return full.Count > 0 ? full : all.Where(x => x.Name == name).Distinct().ToList();
        }
    }
}
