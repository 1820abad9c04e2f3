using System.Collections.Generic;

/// <summary>
/// The custom creature's side of the game as far as the skins need it: which events' skins were seen for sale, so
/// that they still show their price without a connection.
/// </summary>
public class CustomCreatureManager : MonoSingleton<CustomCreatureManager>
{
    public Dictionary<string, SkinCache> SkinCacheDict { get; private set; } = new Dictionary<string, SkinCache>();

    public void AddForSaleSkinCache(string eventCode)
    {
        SkinCacheDict[eventCode] = new SkinCache(eventCode, false);
    }
}
