using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Evmevan
{
    /// <summary>
    /// The game's texts: one sheet of key/text pairs per file under Resources/Localization, read on first use.
    /// A key the sheet lacks gives the key itself. Without a sheet name, the Game sheet.
    /// </summary>
    public static class Language
    {
        private static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

        public static string Get(string key, string sheetName = "Game")
        {
            if (!sheets.TryGetValue(sheetName, out Dictionary<string, string> sheet))
            {
                TextAsset asset = Resources.Load<TextAsset>("Localization/" + sheetName);
                sheet = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
                sheets[sheetName] = sheet;
            }
            return sheet.TryGetValue(key, out string text) ? text : key;
        }
    }
}
