// Stand-in for the scenes and prefabs that are not written: fills a new component's empty object fields with named
// child objects, and applies the JSON values shipped for its type under Resources/Scene/TYPE.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class SceneData
    {
        private static readonly List<Type> path = new List<Type>();
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static void Fill(Component component)
        {
            Type type = component.GetType();
            path.Add(type);
            try
            {
                foreach (FieldInfo field in StoredFields.Fields(type))
                {
                    if (field.GetValue(component) == null && !field.IsDefined(typeof(HideInInspector), true))
                    {
                        field.SetValue(component, NewValue(component, field.Name, field.FieldType));
                    }
                }
                string file = Path.Combine(Resources.Folder, "Scene", type.Name + ".json");
                if (File.Exists(file))
                {
                    Apply(component, JObject.Parse(File.ReadAllText(file)));
                }
            }
            finally
            {
                path.RemoveAt(path.Count - 1);
            }
        }

        /// <summary>What the scene would hold in an empty field: a named child object, an empty array or list, a blank data object.</summary>
        private static object NewValue(Component owner, string name, Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (StoredFields.ElementType(type) != null || StoredFields.IsPlainClass(type))
            {
                return type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !path.Contains(type)))
            {
                return NewChild(owner, name, type);
            }
            return null;
        }

        private static Object NewChild(Component owner, string name, Type type)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }
            return child.AddComponent(type);
        }

        /// <summary>Sets the fields named in the data; an object field takes a child object whose data may name more
        /// components. "active" and "gameObject" (whose data names more components) are about the component's object.</summary>
        internal static void Apply(object target, JObject data)
        {
            foreach (JProperty property in data.Properties())
            {
                if (property.Name == "active" && target is Component component)
                {
                    component.gameObject.SetActive((bool)property.Value);
                    continue;
                }
                if (property.Name == "gameObject" && target is Component owner)
                {
                    ApplyObject(owner.gameObject, (JObject)property.Value);
                    continue;
                }
                FieldInfo field = StoredFields.Fields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                if (field == null)
                {
                    throw new InvalidDataException(target.GetType().Name + " has no stored field " + property.Name);
                }
                Type type = field.FieldType;
                Type element = StoredFields.ElementType(type);
                if (typeof(Object).IsAssignableFrom(type) && property.Value is JObject objectData)
                {
                    Object value = (Object)field.GetValue(target) ?? NewChild((Component)target, field.Name, type);
                    ApplyObject(value, objectData);
                    field.SetValue(target, value);
                }
                else if (element != null && typeof(Object).IsAssignableFrom(element) && property.Value is JArray items)
                {
                    IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++)
                    {
                        Object value = NewChild((Component)target, field.Name + "[" + i + "]", element);
                        ApplyObject(value, (JObject)items[i]);
                        if (type.IsArray)
                        {
                            list[i] = value;
                        }
                        else
                        {
                            list.Add(value);
                        }
                    }
                    field.SetValue(target, list);
                }
                else
                {
                    field.SetValue(target, property.Value.ToObject(type, StoredFields.Json));
                }
            }
        }

        /// <summary>For a GameObject: "active" and component type names; for a component: its fields.</summary>
        internal static void ApplyObject(Object target, JObject data)
        {
            if (target is GameObject gameObject)
            {
                foreach (JProperty property in data.Properties())
                {
                    if (property.Name == "active")
                    {
                        gameObject.SetActive((bool)property.Value);
                        continue;
                    }
                    Type type = FindType(property.Name);
                    Component component = gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
                    Apply(component, (JObject)property.Value);
                }
            }
            else
            {
                Apply(target, data);
            }
        }

        internal static Type FindType(string name)
        {
            if (!typesByName.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes()).FirstOrDefault(t => t.Name == name && !t.IsNested);
                typesByName[name] = type ?? throw new InvalidDataException("No component type " + name);
            }
            return type;
        }
    }
}
