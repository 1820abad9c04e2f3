/// <summary>
/// Helpers on tk2d layouts.
/// </summary>
public static class LayoutExtensions
{
    public static float GetBoundsWidth(this tk2dUILayout layout)
    {
        return layout.GetMaxBounds().x - layout.GetMinBounds().x;
    }
}
