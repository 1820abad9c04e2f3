/*
 * Scales a button's visual down by a set percentage and back again. It either tweens a tk2d icon
 * or scales a container transform, and the container path can also skip the tween. Init captures
 * the original scale and works out the shrunk one. Shrink and GrowBack each call Init first if
 * Awake has not, then flip a shared hasShrink flag, so a repeated call does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class ShrinkableButton : SpriteButton
{
	#region Member variables
	public tk2dSprite icon;
	public GameObject shrinkContainer;
	
	[Range(0, 100)]
	public int shrinkPercentage;

	[Header("Label")]
	public tk2dTextMesh labelText;
	public Color selectedColor = Color.white;
	public Color unselectedColor = Color.white;

	[Space(5)]
	public bool shrinkOnClick = true;
	public float scaleTime = 0.3f;
	public bool useScaleInstead;
	public bool doNotUseTween;

	// Variables
	private Vector3 oriScale;
	private Vector3 shrinkScale;
	private bool hasShrink;
	private bool isInit;
	#endregion

	#region MonoBehaviour & Initilisation
	public override bool IsEnabled
	{
		get
		{
			return base.IsEnabled;
		}
		set
		{
			base.IsEnabled = value;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();

		if (!isInit)
		{
			Init();
		}

		if(!useScaleInstead && shrinkContainer == null)
		{
			shrinkContainer = gameObject;
		}
	}

	public void Init()
	{
		oriScale = useScaleInstead ? shrinkContainer.transform.localScale : icon.scale;
		
		// With shrinkPercentage 20, percent is 0.8, so an original scale of (1, 2, 1) becomes
		// (0.8, 1.6, 1); z is kept unscaled.
		float percent = 1 - ((float)shrinkPercentage / 100);
		shrinkScale = new Vector3(oriScale.x * percent, oriScale.y * percent, oriScale.z);

		if(shrinkOnClick)
			OnClick += Shrink;

		isInit = true;
	}
	#endregion
	
	#region Public Methods
	public void Shrink()
	{
		if (!isInit)
		{
			Init();
		}
		
		if (!hasShrink)
		{
			if(useScaleInstead)
			{
				if(doNotUseTween)
				{
					shrinkContainer.transform.localScale = shrinkScale;
				}
				else
				{
					shrinkContainer.transform.DOScale(shrinkScale, scaleTime);
				}
			}
			else
			{
				// The icon path always tweens; doNotUseTween is only read when useScaleInstead is
				// set.
				icon.DOToScale(shrinkScale, scaleTime);
			}
			
			// The flag flips at once, not when the tween ends.
			hasShrink = true;
		}
	}
	
	public void GrowBack()
	{
		if (!isInit)
		{
			Init();
		}
		
		if (hasShrink)
		{
			if(useScaleInstead)
			{
				if(doNotUseTween)
				{
					shrinkContainer.transform.localScale = oriScale;
				}
				else
				{
					shrinkContainer.transform.DOScale(oriScale, scaleTime);
				}
			}
			else
			{
				icon.DOToScale(oriScale, scaleTime);
			}
			
			hasShrink = false;
		}
	}
	
	public void SetLabelColor(Color color)
	{
		if (labelText != null)
		{
			labelText.color = color;
		}
	}
	#endregion
}
