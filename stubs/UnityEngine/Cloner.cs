// Stand-in for Unity's Object.Instantiate: a deep copy of a GameObject tree, whose fields that point inside the
// copied tree point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (original is ScriptableObject)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, pair.Value, map);
                    CopyEnabled(component, (Component)pair.Value);
                }
            }
            root.transform.SetParentInternal(parent);
            if (parent == null)
            {
                EngineLoop.roots.Add(root);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            if (root.activeInHierarchy)
            {
                root.HierarchyActivationChanged(true);
            }
            return map[original];
        }

        private static void CopyEnabled(Component source, Component copy)
        {
            if (copy is Behaviour behaviour)
            {
                behaviour.enabled = ((Behaviour)source).enabled;
            }
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            EngineLoop.roots.Remove(copy);
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                map[component] = component is Transform ? copy.transform : copy.AddComponentUnstarted(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentInternal(copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in StoredFields.Fields(source.GetType()))
            {
                field.SetValue(copy, CopyValue(field.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy, where Unity's serializer gives a null list,
            // array or serializable-class field an empty or newly built instance instead.
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (StoredFields.ElementType(type) != null)
            {
                IList items = (IList)value;
                IList copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        copy[i] = CopyValue(items[i], map);
                    }
                    else
                    {
                        copy.Add(CopyValue(items[i], map));
                    }
                }
                return copy;
            }
            if (StoredFields.IsPlainClass(type))
            {
                // The copy keeps the value's own runtime type, where Unity's serializer without
                // SerializeReference rebuilds a plain-class field as the field's declared type.
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
