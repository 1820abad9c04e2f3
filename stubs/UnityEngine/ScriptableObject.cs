// Stand-in for Unity's ScriptableObject: a data asset, loaded from JSON by Resources.Load.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
