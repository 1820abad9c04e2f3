// Stand-in for Unity's LayerMask: layer numbers by name, from the project's layer list in Resources/Layers.json.
using System;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static string[] layerNames;

        /// <summary>The layer's number, or -1 if the project has no layer of that name.</summary>
        public static int NameToLayer(string layerName)
        {
            layerNames = layerNames ?? JsonConvert.DeserializeObject<string[]>(File.ReadAllText(Path.Combine(Resources.Folder, "Layers.json")));
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
