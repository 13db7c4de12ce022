/*
 * Switches between AR and panorama modes by toggling two object groups and by setting or clearing
 * the global skybox material. Start puts the scene in AR mode.
 */
using UnityEngine;

public class BLPanoramaManager : MonoSingleton<BLPanoramaManager> 
{
	public GameObject[] ARObjects;
	public GameObject[] PanoramaObjects;
	
	public void EnablePanorama(string skyBoxMaterial)
	{
		SetObjectsStatus(false, true);
		
		// Resources.Load returns null for a path it cannot find, and the skybox is then set to
		// null.
		MonoSingleton<BLGlobalSettings>.Instance.SkyboxMaterial = (Material) Resources.Load(skyBoxMaterial, typeof(Material));
	}
	
	public void DisablePanorama()
	{
		SetObjectsStatus(true, false);
		
		MonoSingleton<BLGlobalSettings>.Instance.SkyboxMaterial = null;
		
		// The skybox reference is cleared first, so the unload can free the panorama material.
		Resources.UnloadUnusedAssets();
	}
	
	//------
	
	void SetObjectsStatus(bool arObjectsStatus, bool panoramaObjectsStatus)
	{
		for(int i = 0; i < ARObjects.Length; i++)
		{
			ARObjects[i].SetActive(arObjectsStatus);
		}
		
		for(int i = 0; i < PanoramaObjects.Length; i++)
		{
			PanoramaObjects[i].SetActive(panoramaObjectsStatus);
		}
	}
	
	//------
	
	void Start()
	{
		DisablePanorama();
	}
}
