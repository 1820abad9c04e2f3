using Evmevan;
using UnityEngine;

/// <summary>
/// A layout section holding one text, on a copy of textMeshPrefab anchored by textAnchor: the text as given, or the
/// sheet's text for localizationId when isLocalizedText. Its slot is as tall as the text.
/// </summary>
public class tk2dTextMeshLayoutSection : LayoutSection
{
    public tk2dTextMesh textMeshPrefab;
    public TextAnchor textAnchor;
    public bool isLocalizedText;
    public string text;
    public string localizationId;
    public string localizationSheetName;

    public override GameObject Create(Transform parent)
    {
        tk2dTextMesh textMesh = Object.Instantiate(textMeshPrefab, parent);
        textMesh.anchor = textAnchor;
        textMesh.text = isLocalizedText ? Language.Get(localizationId, localizationSheetName) : text;
        height = textMesh.GetMeshDimensionsForString(textMesh.text).y;
        return textMesh.gameObject;
    }
}
