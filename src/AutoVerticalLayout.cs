using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks its sections downwards from its top. CreateSections makes each section's object under this one, centred
/// in a slot as tall as the section, and gives the scrollable area, if there is one, the whole length to scroll over.
/// </summary>
public class AutoVerticalLayout : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;

    public List<LayoutSection> sections = new List<LayoutSection>();

    public void AppendSpace(float space)
    {
        sections.Add(new LayoutSection { height = space });
    }

    public void AppendSection(LayoutSection section)
    {
        sections.Add(section);
    }

    public void CreateSections()
    {
        float top = 0f;
        foreach (LayoutSection section in sections)
        {
            GameObject created = section.Create(transform);
            if (created != null)
            {
                created.transform.localPosition = new Vector3(0f, -(top + section.height / 2f), 0f);
            }
            top += section.height;
        }
        if (scrollableArea != null)
        {
            scrollableArea.ContentLength = top;
        }
    }
}
