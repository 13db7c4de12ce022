using UnityEngine;

public class BLLayersSwitch : MonoBehaviour {

	[SerializeField]
	public GameObject[] layerObjects;

	[SerializeField]
	private int currentLayer;

	/// <summary>
	/// Setting this refreshes visibility at once.
	/// </summary>
	public int CurrentLayer
	{
		get {return currentLayer;}
		set 
		{
			currentLayer = value; 
			UpdateObjectsRender();
		}
	}

	/// <summary>
	/// Toggles renderers, lights and flares rather than the GameObject, so child scripts keep
	/// running.
	/// </summary>
	void SetVisibilityStatus(GameObject gameObject, bool status)
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		Light[] lights = gameObject.GetComponentsInChildren<Light>();
		LensFlare[] lensFlares = gameObject.GetComponentsInChildren<LensFlare>();

		for (int i = 0; i < renderers.Length; i++)
		{
			Renderer item = renderers[i];
			item.enabled = status;
		}
		
		for (int i = 0; i < lights.Length; i++)
		{
			Light item = lights[i];
			item.enabled = status;
		}

		for (int i = 0; i < lensFlares.Length; i++)
		{
			LensFlare item = lensFlares[i];
			item.enabled = status;
		}
	}

	void Start()
	{
		UpdateObjectsRender();
	}

	/// <summary>
	/// Layers 0 to currentLayer are shown and the rest hidden. The last index shows all. For
	/// example, with 4 layers and CurrentLayer 1, layers 0 and 1 are visible.
	/// </summary>
	void UpdateObjectsRender()
	{
		if (currentLayer == layerObjects.Length - 1)
		{
			for (int i = 0; i < layerObjects.Length; i++)
			{
				GameObject item = layerObjects[i];
				SetVisibilityStatus(item, true);
			}
		}
		else
		{
			for (int i = 0; i < layerObjects.Length; i++)
			{
				GameObject item = layerObjects[i];
				if (i <= currentLayer)
				{
					SetVisibilityStatus(item, true);
				}
				else
				{
					SetVisibilityStatus(item, false);
				}
			}
		}
	}

	void Update()
	{
	}
}
