using System;
using UnityEngine;

/// <summary>
/// The HUD's line that tells of a bonus just given: its icon and text, and for a bonus that lasts, the time it has
/// left, shown until it runs out; any other shows for displayDuration seconds.
/// </summary>
public class BonusDisplayText : MonoBehaviour
{
    public tk2dSprite iconSprite;
    public tk2dTextMesh text;
    public tk2dTextMesh timeText;
    public float displayDuration = 3f;

    private Func<float> remainingDurationProvider;
    private float hideTime;

    public void Show(string displayText, tk2dSpriteData icon, Func<float> remainingDuration)
    {
        text.SetText(displayText);
        iconSprite.SetSprite(icon);
        remainingDurationProvider = remainingDuration;
        hideTime = Time.time + displayDuration;
        timeText.SetText(string.Empty);
        gameObject.SetActive(true);
        Update();
    }

    private void Update()
    {
        if (remainingDurationProvider == null)
        {
            if (Time.time >= hideTime)
            {
                gameObject.SetActive(false);
            }
            return;
        }
        float remaining = remainingDurationProvider();
        timeText.SetText(remaining.SecondsToMinutesString());
        if (remaining <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
