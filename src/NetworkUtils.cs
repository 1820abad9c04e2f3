using UnityEngine;

/// <summary>
/// Helpers on the network connection.
/// </summary>
public static class NetworkUtils
{
    public static bool IsConnectionReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
