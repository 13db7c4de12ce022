/*
 * Resizes a table menu's widgets to match screen width and repositions the table whenever the
 * screen size changes. Start records the first child widget's size as the base. Each resize sets
 * every child widget to that base size times Screen.width / mainWidth, then calls the table's
 * Reposition.
 */
using UnityEngine;

public class BLMenuReposition : MonoBehaviour {

	private UITable currentTable;
	/// <summary>
	/// Starts at zero size, so the first Update always triggers a reposition.
	/// </summary>
	private Rect cachedScreenSize;
	private Rect baseScale;
	public float mainWidth = 1280;

	void Start () 
	{
		currentTable = this.GetComponent<UITable>();
		currentTable.sorted = true;
		UIWidget temp = GetComponentInChildren<UIWidget>();
		baseScale.width = temp.width;
		baseScale.height = temp.height;
		Debug.Log(baseScale);

	}

	/// <summary>
	/// Repositions when the width or the height differs from the cached size.
	/// </summary>
	void Update () 
	{
		if (Screen.width != cachedScreenSize.width || Screen.height != cachedScreenSize.height)
		{
			RepositeMenu();
		}

	}

	public void RepositeMenu()
	{
		// A 1920-pixel-wide screen with mainWidth 1280 gives 1.5, so a 100×40 base widget becomes
		// 150×60, floored to whole pixels.
		float currentResolutionMultipler = Screen.width / mainWidth;

		UIWidget[] wigetsInChild = GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < wigetsInChild.Length; i++)
		{
			wigetsInChild[i].width = Mathf.FloorToInt(baseScale.width * currentResolutionMultipler);
			wigetsInChild[i].height = Mathf.FloorToInt(baseScale.height * currentResolutionMultipler);
		}

		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);

		transform.localPosition = new Vector3(Screen.width, 
		                                      Screen.height, 
		                                      transform.localPosition.z);

		Debug.LogWarning("Resolution changed!");
		Debug.Log(bounds);

		cachedScreenSize.width = Screen.width;
		cachedScreenSize.height = Screen.height;

		currentTable.Reposition();
	}
}
