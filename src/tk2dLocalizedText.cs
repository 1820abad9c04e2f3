using Evmevan;
using UnityEngine;

/// <summary>
/// Fills the text mesh on its object with the sheet's text for its key, formatted with the values given.
/// </summary>
public class tk2dLocalizedText : MonoBehaviour
{
    public string key;
    public string sheetName = "Game";

    public void LocalizeTextFormat(params object[] values)
    {
        GetComponent<tk2dTextMesh>().SetText(string.Format(Language.Get(key, sheetName), values));
    }
}
