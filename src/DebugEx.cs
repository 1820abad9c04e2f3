using UnityEngine;

/// <summary>
/// Debug logs that only the editor writes.
/// </summary>
public static class DebugEx
{
    public static void EditorLogFormat(string format, params object[] args)
    {
        if (Application.isEditor)
        {
            Debug.Log(string.Format(format, args));
        }
    }
}
