/// <summary>
/// Helpers on tk2d layouts.
/// </summary>
public static class LayoutExtensions
{
    public static float GetBoundsWidth(this tk2dUILayout layout)
    {
        return layout.GetMaxBounds().x - layout.GetMinBounds().x;
    }

    /// <summary>The world height of the layout's lower edge.</summary>
    public static float GetBoundsBottom(this tk2dUILayout layout)
    {
        return layout.transform.position.y + layout.GetMinBounds().y;
    }
}
