/*
 * Keeps the text mesh's word-wrap width equal to the layout's bounds width minus a margin. It
 * recalculates at start and again every time the layout is reshaped.
 */
using UnityEngine;

public class WordWrapByLayout : MonoBehaviour {
	public tk2dTextMesh textMesh;
	public tk2dUILayout uiLayout;
	public float wordwrapWidthMargin = 0f;

	// Use this for initialization
	void Start () {
		ResetWordWrap();
		uiLayout.OnReshape += LayoutReshapeHandler;
	}

	void LayoutReshapeHandler (Vector3 minDelta, Vector3 maxDelta)
	{
		ResetWordWrap();
	}

	public void ResetWordWrap()
	{
		textMesh.wordWrapWidth = Mathf.FloorToInt(uiLayout.GetBoundsWidth() - wordwrapWidthMargin);
	}
}
