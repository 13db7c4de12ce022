/*
 * Button hook that enters panorama mode, using the skybox material at this Resources path.
 */
using UnityEngine;

public class BLPanoramaIcon : MonoBehaviour 
{
	public string skyBoxMaterial;
	
	public void SetSkyBoxMaterial()
	{
		MonoSingleton<BLPanoramaManager>.Instance.EnablePanorama(skyBoxMaterial);
	}
}
