using UnityEngine;

/// <summary>
/// A pooled effect that follows an object, such as a creature's smokescreen, until it is removed.
/// </summary>
public class AttachedEffect : MonoBehaviour
{
    private Transform target;
    private bool followRotation;

    public void AttachTo(Transform target, bool followRotation)
    {
        this.target = target;
        this.followRotation = followRotation;
        Follow();
    }

    /// <summary>Stops following and switches the effect off, ready to be handed out again.</summary>
    public void Remove()
    {
        target = null;
        gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            Follow();
        }
    }

    private void Follow()
    {
        transform.position = target.position;
        if (followRotation)
        {
            transform.rotation = target.rotation;
        }
    }
}
