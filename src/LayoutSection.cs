using UnityEngine;

/// <summary>
/// One slot of an AutoVerticalLayout, height units tall. A plain section is blank space; the others put an object in
/// their slot.
/// </summary>
public class LayoutSection
{
    public float height;

    /// <summary>Makes the section's object under parent, or nothing for blank space; a section may set its height
    /// from what it made.</summary>
    public virtual GameObject Create(Transform parent)
    {
        return null;
    }
}
