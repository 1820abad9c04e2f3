/*
 * Spreads one value from 0 to 1 across several progress bars, each covering an equal slice, with
 * bar 0 covering the top slice. Outside play mode, only the stored percent changes.
 */
using UnityEngine;

public class tk2dUIMultipleProgressBar : MonoBehaviour {

	[SerializeField]
	private float percent = 0f;
	public tk2dUIProgressBar[] progressBars;

	// Use this for initialization
	void Start () {
		Value = percent;
	}
	
	public float Value {
		get {
			return percent;
		}
		
		set {
			percent = Mathf.Clamp(value, 0f, 1f);
			if (Application.isPlaying)
			{
				for (int i = 0; i < progressBars.Length; i++) {
					// For example, with 4 bars and 0.6: bar 0 covers 0.75 to 1 and reads 0, bar 1
					// covers 0.5 to 0.75 and reads 0.4, and bars 2 and 3 read 1.
					float upperPercent = 1f - (i * 1f / progressBars.Length);
					float lowerPercent = upperPercent - (1f / progressBars.Length);
					if (percent >= upperPercent)
					{
						progressBars[i].Value = 1f;
					}
					else if (percent <= lowerPercent)
					{
						progressBars[i].Value = 0;
					}
					else
					{
						progressBars[i].Value = Mathf.InverseLerp(lowerPercent, upperPercent, percent);
					}
				}
			}
		}
	}
}
