/*
 * Button hook that leaves panorama mode through the panorama manager singleton.
 */
using UnityEngine;

public class BLPanoramaClose : MonoBehaviour 
{
	public void ClosePanorama()
	{
		MonoSingleton<BLPanoramaManager>.Instance.DisablePanorama();
	}
}
