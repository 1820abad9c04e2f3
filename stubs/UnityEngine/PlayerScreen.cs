// Stand-in for what a person sees and taps on the player's screen: the text renderer and tap-by-path that the
// player's commands and the tests share.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerScreen
    {
        /// <summary>Clicks the UI item of the active object at that path, pressed at the screen point if one is given,
        /// then runs a frame.</summary>
        public static bool Tap(string path, Vector2? screenPoint = null)
        {
            GameObject target = Find(path);
            tk2dUIItem item = target == null ? null : target.GetComponent<tk2dUIItem>();
            if (item == null || !IsTappable(item))
            {
                Console.WriteLine("nothing to tap at " + path);
                return false;
            }
            if (screenPoint.HasValue)
            {
                item.SimulatePress(screenPoint.Value);
                item.SimulateRelease();
            }
            else
            {
                item.SimulateClick();
            }
            EngineLoop.RunFrame();
            return true;
        }

        /// <summary>The active object at a path of names from the root down, joined by '/'.</summary>
        public static GameObject Find(string path)
        {
            return Walk().FirstOrDefault(entry => entry.path == path).gameObject;
        }

        /// <summary>One line for each active object that shows text or a sprite, or can be tapped.</summary>
        public static string Read()
        {
            System.Text.StringBuilder screen = new System.Text.StringBuilder();
            foreach ((string path, GameObject gameObject) in Walk())
            {
                List<string> shown = new List<string>();
                tk2dTextMesh textMesh = gameObject.GetComponent<tk2dTextMesh>();
                if (textMesh != null && textMesh.enabled && !string.IsNullOrEmpty(textMesh.text))
                {
                    // Inline colour codes (^C and RRGGBBAA) are drawn as colour, not as text.
                    shown.Add("\"" + System.Text.RegularExpressions.Regex.Replace(textMesh.text, "\\^C[0-9A-Fa-f]{8}", "") + "\"");
                }
                UI.Text uiText = gameObject.GetComponent<UI.Text>();
                if (uiText != null && uiText.enabled && !string.IsNullOrEmpty(uiText.text))
                {
                    shown.Add("\"" + uiText.text + "\"");
                }
                tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
                if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.SpriteName))
                {
                    shown.Add("sprite=" + sprite.SpriteName);
                }
                tk2dUIItem item = gameObject.GetComponent<tk2dUIItem>();
                if (item != null && IsTappable(item))
                {
                    shown.Add("[tap]");
                }
                if (shown.Count > 0)
                {
                    screen.AppendLine(path + " " + string.Join(" ", shown));
                }
            }
            return screen.ToString();
        }

        /// <summary>An enabled item whose touch area, if it has one, is on.</summary>
        private static bool IsTappable(tk2dUIItem item)
        {
            BoxCollider collider = item.GetComponent<BoxCollider>();
            return item.enabled && (collider == null || collider.enabled);
        }

        private static IEnumerable<(string path, GameObject gameObject)> Walk()
        {
            foreach (GameObject root in EngineLoop.Roots.ToArray())
            {
                foreach (var entry in Walk(root.transform, root.name))
                {
                    yield return entry;
                }
            }
        }

        private static IEnumerable<(string path, GameObject gameObject)> Walk(Transform transform, string path)
        {
            if (!transform.gameObject.activeSelf)
            {
                yield break;
            }
            yield return (path, transform.gameObject);
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // Siblings of one name are told apart by a count after the first: name, name#1, name#2...
                int before = 0;
                for (int j = 0; j < i; j++)
                {
                    before += transform.GetChild(j).name == child.name ? 1 : 0;
                }
                foreach (var entry in Walk(child, path + "/" + child.name + (before > 0 ? "#" + before : "")))
                {
                    yield return entry;
                }
            }
        }
    }
}
