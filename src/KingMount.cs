using DG.Tweening;
using UnityEngine;

/// <summary>
/// The jade beetle the king crab rides: its body rises flyHeight above its place to fly and opens its shell as it
/// goes; its lightning points are where its strikes leave from.
/// </summary>
public class KingMount : MonoBehaviour
{
    public Transform body;
    public tk2dSprite bodySprite;
    public Transform shell;
    public GameObject[] lightningPoints;
    public float flyHeight = 300f;
    public float shellOpenAngle = 30f;

    /// <summary>Takes off: the body rises and the shell opens.</summary>
    public Sequence FlySequence()
    {
        return DOTween.Sequence()
            .Append(body.DOLocalMoveY(flyHeight, 0.5f).SetEase(Ease.OutCubic))
            .Join(shell.DOLocalRotate(new Vector3(0f, 0f, shellOpenAngle), 0.3f));
    }
}
