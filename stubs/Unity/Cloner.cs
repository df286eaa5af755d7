// Stand-in for the Unity engine (Object.Instantiate): clones a hierarchy and its serialised fields, re-pointing inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Copies what Unity serialises. Engine components (this assembly) copy all their fields but the
    /// [NonSerialized] bookkeeping; project classes copy public non-readonly fields and [SerializeField]
    /// ones whose type is serialisable: primitives, string, enums, engine structs, engine objects, UnityEvents,
    /// [Serializable] classes (copied deeply) and List/arrays of those (never null in the clone).
    /// References to objects of the original hierarchy point at their clones, also the targets of UnityEvent
    /// listeners (a lambda's captured engine objects too); anything else keeps pointing where it did.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly Engine = typeof(Object).Assembly;

        internal static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(root, null, map);
            clone.name = root.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, component.GetType(), map);
                }
            }
            clone.transform.position = root.transform.position;
            EngineHost.AwakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name, true);
            map[original] = clone;
            foreach (var component in original._components)
            {
                var copy = Component.Create(component.GetType());
                clone.Attach(copy);
                map[component] = copy;
            }
            var transform = clone.transform;
            transform._parent = parent;
            parent?._children.Add(transform);
            foreach (var child in original.transform._children)
            {
                CloneTree(child.gameObject, transform, map);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var engine = t.Assembly == Engine;
                foreach (var field in t.GetFields(DeclaredFields))
                {
                    if (field.IsNotSerialized || (!engine && !IsSerialised(field)))
                    {
                        continue;
                    }
                    var value = CopyValue(field.GetValue(from), map);
                    // A field of a plain [Serializable] class type that is null stays null in the
                    // clone, because only arrays and generic fields get a fresh empty value here;
                    // Unity's serialisation does not keep null for such a field and gives it a new
                    // default instance.
                    if (value == null && !engine && (field.FieldType.IsArray || field.FieldType.IsGenericType))
                    {
                        value = field.FieldType.IsArray
                            ? Array.CreateInstance(field.FieldType.GetElementType(), 0)
                            : Activator.CreateInstance(field.FieldType);
                    }
                    field.SetValue(to, value);
                }
            }
        }

        private static bool IsSerialised(FieldInfo field)
        {
            return !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && IsSerialisable(field.FieldType, true);
        }

        private static bool IsSerialisable(Type type, bool collection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type.IsArray)
            {
                return collection && type.GetArrayRank() == 1 && IsSerialisable(type.GetElementType(), false);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.Assembly == Engine)
            {
                return type.IsValueType || typeof(UnityEventBase).IsAssignableFrom(type);
            }
            if (type.IsGenericType)
            {
                return collection && type.GetGenericTypeDefinition() == typeof(List<>)
                    && IsSerialisable(type.GetGenericArguments()[0], false);
            }
            return type.IsSerializable && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.Namespace ?? string.Empty).StartsWith("System", StringComparison.Ordinal);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object engineObject:
                    return map.TryGetValue(engineObject, out var clone) ? clone : engineObject;
                case UnityEventBase unityEvent:
                    // Each listener that Copy passes to Remap is carried into the clone's event,
                    // lambdas included. Unity serialises only persistent listeners, so listeners
                    // added at run time with AddListener do not survive its Instantiate.
                    return unityEvent.Copy(call => Remap(call, map));
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            var copy = type.GetConstructor(DeclaredFields, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, type, map);
            return copy;
        }

        /// <summary>A listener on an object of the original hierarchy (or a lambda capturing one) calls the clone instead.</summary>
        private static Delegate Remap(Delegate call, Dictionary<object, object> map)
        {
            var calls = call.GetInvocationList();
            if (calls.Length > 1)
            {
                return Delegate.Combine(Array.ConvertAll(calls, c => Remap(c, map)));
            }
            var target = call.Target;
            if (target == null)
            {
                return call;
            }
            if (map.TryGetValue(target, out var clone))
            {
                return Delegate.CreateDelegate(call.GetType(), clone, call.Method);
            }
            if (!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                return call;
            }
            var closure = RuntimeHelpers.GetUninitializedObject(target.GetType());
            var changed = false;
            foreach (var field in target.GetType().GetFields(DeclaredFields))
            {
                var value = field.GetValue(target);
                if (value != null && map.TryGetValue(value, out var inner))
                {
                    value = inner;
                    changed = true;
                }
                field.SetValue(closure, value);
            }
            return changed ? Delegate.CreateDelegate(call.GetType(), closure, call.Method) : call;
        }
    }
}
