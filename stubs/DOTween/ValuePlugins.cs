// Stand-in for DOTween's PluginsManager: the one shared plugin for each plain value type that tweens use.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal static class ValuePlugins
    {
        public static readonly ValuePlugin<float> Floats = new ValuePlugin<float>(
            (a, b) => a + b, (a, b) => a - b, (c, p) => c * p, c => Math.Abs(c));

        // Whole numbers: the change applied is rounded.
        public static readonly ValuePlugin<int> Ints = new ValuePlugin<int>(
            (a, b) => a + b, (a, b) => a - b, (c, p) => (int)Math.Round(c * p), c => Math.Abs(c));

        public static readonly ValuePlugin<Vector3> Vectors = new ValuePlugin<Vector3>(
            (a, b) => a + b, (a, b) => a - b, (c, p) => c * p, Length);

        public static readonly ValuePlugin<Color> Colors = new ValuePlugin<Color>(
            (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a),
            (c, p) => new Color(c.r * p, c.g * p, c.b * p, c.a * p),
            c => (float)Math.Sqrt(c.r * c.r + c.g * c.g + c.b * c.b + c.a * c.a));

        private static float Length(Vector3 v)
        {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }
}
