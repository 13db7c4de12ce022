/*
 * Shows a prefix of stacked layer objects: layers up to CurrentLayer are visible and later ones
 * are hidden, by toggling every Renderer, Light and LensFlare under each object. Setting
 * CurrentLayer applies the change at once, and Start applies the serialized value.
 */
using UnityEngine;

public class BLLayersSwitch : MonoBehaviour {

	[SerializeField]
	public GameObject[] layerObjects;

	[SerializeField]
	private int currentLayer;

	public int CurrentLayer
	{
		get {return currentLayer;}
		set 
		{
			currentLayer = value; 
			UpdateObjectsRender();
		}
	}

	void SetVisibilityStatus(GameObject gameObject, bool status)
	{
		// These calls include the object itself and, without an includeInactive argument, only
		// active children.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		Light[] lights = gameObject.GetComponentsInChildren<Light>();
		LensFlare[] lensFlares = gameObject.GetComponentsInChildren<LensFlare>();

		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = status;
		}
		
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = status;
		}

		for (int i = 0; i < lensFlares.Length; i++)
		{
			lensFlares[i].enabled = status;
		}
	}

	void Start()
	{
		UpdateObjectsRender();
	}

	void UpdateObjectsRender()
	{
		// With three layers, CurrentLayer 2 shows all of them; 1 shows layers 0 and 1 and hides 2;
		// any value below 0 hides every layer.
		if (currentLayer == layerObjects.Length - 1)
		{
			for (int i = 0; i < layerObjects.Length; i++)
			{
				SetVisibilityStatus(layerObjects[i], true);
			}
		}
		else
		{
			for (int i = 0; i < layerObjects.Length; i++)
			{
				if (i <= currentLayer)
				{
					SetVisibilityStatus(layerObjects[i], true);
				}
				else
				{
					SetVisibilityStatus(layerObjects[i], false);
				}
			}
		}
	}

	void Update()
	{
	}
}
