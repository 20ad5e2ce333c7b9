// Stand-in for the Unity engine: Instantiate. Copies the object tree and the fields Unity serializes,
// remapping references into the copied tree.
#pragma warning disable SYSLIB0050 // Unity's [Serializable]/[NonSerialized] rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material material) return new Material(material) { name = material.name + "(Clone)" };
            if (original is Mesh mesh) return mesh.Copy();
            // Any other object is copied with MemberwiseClone here, so the copy keeps the
            // original's name and shares its arrays, lists and nested objects. Unity's Instantiate
            // instead appends "(Clone)" to the name and gives the copy its own copy of the
            // serialized data.
            if (original is not GameObject && original is not Component) return (Object)MemberwiseCopy(original);
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(sourceRoot, map);
            root.name = sourceRoot.name + "(Clone)";
            if (position.HasValue) root.transform.lpos = position.Value;
            if (rotation.HasValue) root.transform.lrot = rotation.Value;
            Engine.MakeLive(root);
            return map[original];
        }

        static object MemberwiseCopy(object o) =>
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

        // Builds a copy of the tree, not yet live (no messages), under no parent.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = Build(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && c is not Transform)
                    foreach (var f in SerializedFields(c.GetType()))
                        f.SetValue(pair.Value, Copy(f.GetValue(c), map, 0));
            return copy;
        }

        static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { activeSelf = source.activeSelf, layer = source.layer };
            map[source] = go;
            var st = source.transform;
            var t = go.transform;
            map[st] = t;
            t.lpos = st.lpos; t.lrot = st.lrot; t.lscale = st.lscale;
            t.SetParentRaw(parent);
            foreach (var c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children) Build(child.go, t, map);
            return go;
        }

        // Public or [SerializeField] fields of serializable kinds, and the engine's own component state.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic || f.DeclaringType.Assembly == typeof(Object).Assembly
                        || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField");
                    if (marked && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && IsSerializable(f.FieldType)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            || IsSerializableClass(t);

        static bool IsSerializableClass(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !t.IsArray && !t.IsPrimitive && !t.IsEnum
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

        internal static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map, depth));
                    return newList;
            }
            var type = value.GetType();
            if (!IsSerializableClass(type)) return value;
            if (depth >= 7) return type.IsValueType ? value : null;
            object copy = type.IsValueType ? value : New(type);
            foreach (var f in SerializedFields(type)) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
