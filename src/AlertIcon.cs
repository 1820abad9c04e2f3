using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A badge that tells of something new. A badge with child badges shows while any of them is shown; a child may be
/// under several badges.
/// </summary>
public class AlertIcon : MonoBehaviour
{
    private readonly List<AlertIcon> children = new List<AlertIcon>();
    private readonly List<AlertIcon> parents = new List<AlertIcon>();

    public void AddChild(AlertIcon child)
    {
        children.Add(child);
        child.parents.Add(this);
        UpdateFromChildren();
    }

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        parents.ForEach(parent => parent.UpdateFromChildren());
    }

    private void UpdateFromChildren()
    {
        SetActive(children.Exists(child => child.gameObject.activeSelf));
    }
}
