// Stand-in for the Unity engine, not the engine: Object.Instantiate's copy of a game object with
// its children, components and serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies the hierarchy inactive, copies each component's serialised fields (references to
    /// objects inside the copy point at their copies, [Serializable] values are copied deeply),
    /// then parents it and activates it as the original was, so Awake sees the copied fields.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            // Only game objects and components are handled here: any other Object, such as a
            // ScriptableObject, fails this cast with an InvalidCastException, and a null original
            // fails later with a NullReferenceException, whereas Unity copies any Object and
            // throws an ArgumentException for null.
            var source = original is Component component ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CloneHierarchy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                CopyFields(from, to, map, 0);
                if (from is Behaviour behaviour)
                {
                    ((Behaviour)to).enabled = behaviour.enabled;
                }
            }
            // The root copy has no parent yet and holds the original's local pose, so with
            // worldPositionStays true it keeps that local pose as its world pose; Unity keeps the
            // original's world pose instead, and the two differ when the original sits under a
            // moved, turned or scaled parent.
            root.transform.SetParent(parent, worldPositionStays);
            root.SetActive(source.activeSelf);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.SetActive(false);
            if (source.transform is RectTransform)
            {
                clone.AddComponent<RectTransform>();
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var component in source.m_Components.Skip(1))
            {
                map[component] = clone.m_Components.FirstOrDefault(c => c.GetType() == component.GetType() && !map.ContainsValue(c)) ?? clone.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform)
            {
                var copy = CloneHierarchy(child.gameObject, map);
                copy.transform.SetParent(clone.transform, false);
                copy.SetActive(child.gameObject.activeSelf);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var field in Player.SerialisedFields(from.GetType()))
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(to, Copy(field.GetValue(from), map, depth + 1));
                }
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            var type = value?.GetType();
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(Copy(item, map, depth));
                }
                return copy;
            }
            if (value != null && depth < 8 && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? string.Empty).StartsWith("System") && !type.IsPrimitive && !type.IsEnum && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null))
            {
                var copy = type.IsValueType ? value : Activator.CreateInstance(type);
                CopyFields(value, copy, map, depth);
                return copy;
            }
            return value;
        }
    }
}
