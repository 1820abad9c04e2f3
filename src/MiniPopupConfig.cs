using System;
using UnityEngine;

/// <summary>
/// The colours a mini popup takes for the state of the rune its button stands for: active, inactive, or active and
/// raised by a boosting rune.
/// </summary>
public class MiniPopupConfig : ScriptableObject
{
    [Serializable]
    public class ColorConfig
    {
        public Color titleColor = Color.white;
        public Color descColor = Color.white;
        public Color backgroundColor = Color.white;
    }

    public ColorConfig activeConfig;
    public ColorConfig inactiveConfig;
    public ColorConfig activeBoostedConfig;
}
