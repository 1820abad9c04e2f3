using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A badge that tells of something new. A badge with child badges shows while any of them is shown.
/// </summary>
public class AlertIcon : MonoBehaviour
{
    private readonly List<AlertIcon> children = new List<AlertIcon>();
    private AlertIcon parent;

    public void AddChild(AlertIcon child)
    {
        children.Add(child);
        child.parent = this;
        UpdateFromChildren();
    }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        if (parent != null)
        {
            parent.UpdateFromChildren();
        }
    }

    private void UpdateFromChildren()
    {
        SetActive(children.Exists(child => child.gameObject.activeSelf));
    }
}
