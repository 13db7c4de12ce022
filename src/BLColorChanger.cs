/*
 * Recolours chosen submaterials of a renderer by tweening named material colour properties, and
 * offers each colour preset as a view that buttons can display. Each ObjectMaterialColor holds a
 * UI name and swatch plus a list of property tweens. Awake caches one UIColorsToChangeView per
 * preset and stores the preset's array index so a button can hand it back to ChangeToColor.
 * Holding A or S reapplies preset 0 or 1 every frame.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


[System.Serializable]
public class MaterialPropertyColor
{
	public string Property;
	public Color FinalColor;
	public float time = 1f;
	
	public void ChangeToColor(Material material)
	{
		// Tweens the material colour property named by Property, rather than the main colour,
		// toward FinalColor over time seconds with sine easing.
		HOTween.To(material, time, new TweenParms().Prop("color", new PlugSetColor(FinalColor, EaseType.EaseInOutSine).Property(Property)));
	}
}

[System.Serializable]
public class ObjectMaterialColor
{
	public string ColorName;
	public Color UIColor;
	public MaterialPropertyColor[] propertyColors;
}

public class UIColorsToChangeView
{
	public UIColorsToChangeView(string colorName, Color color, int colorIndex)
	{
		UIColorName = colorName;
		UIColor = color;
		UIColorIndex = colorIndex;
	}

	public string UIColorName { get; set; }
	public Color UIColor { get; set; }
	public int UIColorIndex { get; set; }

}

[System.Serializable]
public class BLColorChanger : MonoBehaviour 
{
	public GameObject GameObjectToChange;

	public int[] SubmaterialIndexes;

	[SerializeField]
	public ObjectMaterialColor[] ColorsToChange;

	private UIColorsToChangeView[] uiColorsToChangeViews;
	public UIColorsToChangeView[] UIColorsToChangeViews { get { return uiColorsToChangeViews; } }


	void Awake()
	{
		CacheAvailableColors();
	}

	public void ChangeToColor(int colorIndex)
	{
		if (GameObjectToChange != null)
		{
			// SubmaterialIndexes picks slots in the renderer's material array; for indexes {0, 2},
			// every property tween of the preset runs on slot 0 and then on slot 2.
			for (int i = 0; i < SubmaterialIndexes.Length; i++)
			{
				// Uses sharedMaterials, so every object that shares the same material changes
				// along with this one.
				Material sharedMaterial = GameObjectToChange.renderer.sharedMaterials[SubmaterialIndexes[i]];
				for (int j = 0; j < ColorsToChange[colorIndex].propertyColors.Length; j++)
				{
					ColorsToChange[colorIndex].propertyColors[j].ChangeToColor(sharedMaterial);
				}
			}
		}	
	}

	void CacheAvailableColors()
	{
		// One view per preset, built in the same order, so view i always describes
		// ColorsToChange[i].
		uiColorsToChangeViews = new UIColorsToChangeView[ColorsToChange.Length];
		for (int i = 0; i < ColorsToChange.Length; i++)
		{
			uiColorsToChangeViews[i] = new UIColorsToChangeView(ColorsToChange[i].ColorName, ColorsToChange[i].UIColor, i);
		}
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.A))
		{
			ChangeToColor(0);
		}

		if (Input.GetKey(KeyCode.S))
		{
			ChangeToColor(1);
		}
	}
}
