// Stand-in for Unity's Resources: JSON assets from the game's Resources folder; a path to art gives a blank placeholder.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Folder, path + ".json");
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || (type == typeof(Object) && File.Exists(file)))
            {
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                // A prefab is an asset, not part of the scene: it is kept out of the scene's roots.
                GameObject prefab = new GameObject(name);
                EngineLoop.roots.Remove(prefab);
                if (File.Exists(file))
                {
                    SceneData.ApplyObject(prefab, JObject.Parse(File.ReadAllText(file)));
                }
                return prefab;
            }
            JObject data = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
            Object asset = (Object)Activator.CreateInstance(SceneData.AssetType(data, type), true);
            asset.name = name;
            if (data != null)
            {
                SceneData.Apply(asset, data);
            }
            return asset;
        }
    }
}
