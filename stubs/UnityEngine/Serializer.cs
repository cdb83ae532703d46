// Stand-in for Unity's serialization: Instantiate copies serialized fields and remaps references inside the
// copied hierarchy; a new component or asset gets its serializable fields filled, never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nested plain objects deeper than this come out null in copies and defaults here; Unity's
        /// own serialization depth limit is 10.
        /// </summary>
        private const int MaxDepth = 7;
        private const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, new Dictionary<Object, Object>(), 0);
                copy.name = asset.name + "(Clone)";
                Engine.Load(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, worldSpace);
            }
            else
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            root.SetActiveSilently(source.activeSelf);
            if (root.activeInHierarchy)
            {
                Engine.Activate(root);
            }
            return map[original];
        }

        /// <summary>Objects are made inactive while wired, so nothing wakes before every field is in place.</summary>
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.SetActiveSilently(parent != null && source.activeSelf);
            copy.tag = source.tag;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1).Where(c => !c.destroyed))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AddInternal(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && !field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute))
            && (field.IsPublic || field.IsDefined(typeof(SerializeField)) || field.DeclaringType.Assembly == stubs)
            && IsSerializable(field.FieldType);

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || typeof(UnityEventBase).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // Any non-generic struct counts as serializable here, with or without [Serializable];
            // Unity serializes a custom struct only when it carries [Serializable], apart from its
            // own built-in types such as Vector3.
            return type.IsValueType && !type.IsGenericType
                   || type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute))
                      && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Fields).Where(IsSerialized))
                {
                    yield return field;
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out Object mapped) ? mapped : reference;
                case string _:
                    return value;
                case UnityEventBase unityEvent:
                    // A copied UnityEvent starts with no listeners here; Unity's Instantiate keeps
                    // the persistent listeners set in the Inspector and drops only those added at
                    // run time.
                    return Activator.CreateInstance(unityEvent.GetType(), true);
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return arrayCopy;
                case IList list:
                    IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map, depth));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        /// <summary>Null serializable fields of class types (UnityEvent, List, arrays, strings, [Serializable]
        /// classes) get an empty value, as Unity's deserialization leaves them.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()).Where(f => f.GetValue(target) == null))
            {
                Type type = field.FieldType;
                object value = type == typeof(string) ? ""
                    : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                    : typeof(Object).IsAssignableFrom(type) || depth >= MaxDepth ? null
                    : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? Activator.CreateInstance(type, true)
                        : RuntimeHelpers.GetUninitializedObject(type);
                if (value != null && !(value is string) && !(value is IList) && !(value is UnityEventBase))
                {
                    FillDefaults(value, depth + 1);
                }
                field.SetValue(target, value);
            }
        }
    }
}
