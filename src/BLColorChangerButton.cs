/*
 * Labels a button with one preset of a BLColorChanger and applies that preset when SetColor is
 * called. Its Awake reads the changer's cached views, so the changer's Awake must run first;
 * otherwise the array is still null.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BLColorChangerButton : MonoBehaviour {

	public BLColorChanger colorChanger;
	public int ColorSection;

	public UILabel labelObject;
	public UISprite spriteObject;

	private UIColorsToChangeView[] uiColorsToChangeViews;

	void Awake () 
	{
		if (colorChanger != null && labelObject != null && spriteObject != null)
		{
			uiColorsToChangeViews = colorChanger.UIColorsToChangeViews;
			if (uiColorsToChangeViews[ColorSection] != null)
			{
				labelObject.text = uiColorsToChangeViews[ColorSection].UIColorName;
				spriteObject.color = uiColorsToChangeViews[ColorSection].UIColor;
			}
		}
	}

	public void SetColor()
	{
		if (colorChanger != null && labelObject != null && spriteObject != null)
		{
			colorChanger.ChangeToColor(uiColorsToChangeViews[ColorSection].UIColorIndex);
		}
	}
}
