using UnityEngine;

/// <summary>
/// A gem particle: the gems it adds to the displayed gems when it lands.
/// </summary>
public class GemParticle : MonoBehaviour
{
    public int amount;
}
