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

        /// <summary>Fills a new component before it wakes: the data of its type, then data written for this one.</summary>
        internal static void Fill(Component component, JObject instanceData)
        {
            Type type = component.GetType();
            path.Add(type);
            try
            {
                string file = Path.Combine(Resources.Folder, "Scene", type.Name + ".json");
                JObject data = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
                // A field that the data names is the data's to set, null included.
                foreach (FieldInfo field in StoredFields.Fields(type))
                {
                    if (field.GetValue(component) == null && !field.IsDefined(typeof(HideInInspector), true)
                        && data?.Property(field.Name) == null && instanceData?.Property(field.Name) == null)
                    {
                        field.SetValue(component, NewValue(component, field.Name, field.FieldType));
                    }
                }
                if (data != null)
                {
                    Apply(component, data);
                }
                if (instanceData != null)
                {
                    Apply(component, instanceData);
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

        /// <summary>A child object carrying a component of that type, made from the data; one the data makes inactive is
        /// so before the component comes, so that it does not wake.</summary>
        private static Object NewChild(Component owner, string name, Type type, JObject data = null)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            child.SetActive(data?.Value<bool?>("active") ?? true);
            if (type == typeof(GameObject))
            {
                if (data != null)
                {
                    ApplyObject(child, data);
                }
                return child;
            }
            return child.AddComponent(type, data);
        }

        /// <summary>Sets the fields named in the data; an object field (or an item of an array or list of them) takes a
        /// child object whose data may name more components, or a path: "." for the component's own object, else a path
        /// of names down from it, each "../" first going up one. "active" and "gameObject" (whose data names more
        /// components) are about the component's object; "name" names a data asset and "script" its class.</summary>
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
                if (property.Name == "name" && target is ScriptableObject asset)
                {
                    asset.name = (string)property.Value;
                    continue;
                }
                // The asset's class, which AssetType read when the asset was made.
                if (property.Name == "script" && target is ScriptableObject)
                {
                    continue;
                }
                FieldInfo field = StoredFields.Fields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                if (field == null)
                {
                    throw new InvalidDataException(target.GetType().Name + " has no stored field " + property.Name);
                }
                Type type = field.FieldType;
                Type element = StoredFields.ElementType(type);
                // In an asset (not a component), a string is the Resources path of another asset.
                bool sceneObject = target is Component && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type));
                if (sceneObject && property.Value.Type == JTokenType.String)
                {
                    field.SetValue(target, Find((Component)target, (string)property.Value, type));
                }
                else if (sceneObject && property.Value is JObject objectData)
                {
                    Object value = (Object)field.GetValue(target);
                    if (value == null)
                    {
                        value = NewChild((Component)target, field.Name, type, objectData);
                    }
                    else
                    {
                        ApplyObject(value, objectData);
                    }
                    field.SetValue(target, value);
                }
                else if (target is Component && element != null && (element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)) && property.Value is JArray items)
                {
                    IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++)
                    {
                        // An item is a child object made from its data, or a path as an object field takes.
                        Object value = items[i].Type == JTokenType.String
                            ? Find((Component)target, (string)items[i], element)
                            : NewChild((Component)target, field.Name + "[" + i + "]", element, (JObject)items[i]);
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

        /// <summary>The object at a path from the owner's object ("../" goes up one) or a prefab under Resources/, or the
        /// component of that type on it, added if it is not there yet.</summary>
        private static Object Find(Component owner, string path, Type type)
        {
            // A path under Resources/ is a prefab: an asset, outside the scene.
            if (path.StartsWith("Resources/"))
            {
                GameObject prefab = Resources.Load<GameObject>(path.Substring("Resources/".Length));
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            Transform from = owner.transform;
            for (; path.StartsWith("../"); path = path.Substring(3))
            {
                from = from.parent;
            }
            Transform found = path == "." ? from : from.Find(path);
            if (found == null)
            {
                throw new InvalidDataException(owner.GetType().Name + " finds nothing at " + path);
            }
            return type == typeof(GameObject) ? found.gameObject : found.GetComponent(type) ?? found.gameObject.AddComponent(type);
        }

        /// <summary>For a GameObject: "active", "name", "layer", "position" (local), "parent" (a path from its parent to the
        /// object it moves under), "children" (child objects by name, each with its data) and component type names; for a
        /// component: its fields.</summary>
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
                    if (property.Name == "layer")
                    {
                        gameObject.layer = LayerMask.NameToLayer((string)property.Value);
                        continue;
                    }
                    if (property.Name == "position")
                    {
                        gameObject.transform.localPosition = property.Value.ToObject<Vector3>(StoredFields.Json);
                        continue;
                    }
                    if (property.Name == "name")
                    {
                        gameObject.name = (string)property.Value;
                        continue;
                    }
                    if (property.Name == "parent")
                    {
                        gameObject.transform.SetParent(gameObject.transform.parent.Find((string)property.Value), false);
                        continue;
                    }
                    if (property.Name == "children")
                    {
                        foreach (JProperty childData in ((JObject)property.Value).Properties())
                        {
                            GameObject child = new GameObject(childData.Name);
                            child.transform.SetParent(gameObject.transform, false);
                            ApplyObject(child, (JObject)childData.Value);
                        }
                        continue;
                    }
                    Type type = FindType(property.Name);
                    Component component = gameObject.GetComponent(type);
                    if (component == null)
                    {
                        gameObject.AddComponent(type, (JObject)property.Value);
                    }
                    else
                    {
                        Apply(component, (JObject)property.Value);
                    }
                }
            }
            else
            {
                Apply(target, data);
            }
        }

        /// <summary>The class of a data asset: the "script" its data names, as an asset file names its script, else the type
        /// asked for.</summary>
        internal static Type AssetType(JObject data, Type type)
        {
            string script = data?.Value<string>("script");
            return script == null ? type : FindType(script);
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
