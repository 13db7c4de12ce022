/*
 * Button handler that sets a BLLayersSwitch to a fixed layer index, which redraws its layers
 * immediately.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BLLayersSwitchButton : MonoBehaviour {
	
	public int LayerIndex;
	public BLLayersSwitch blLayersSwitch;
	
	public void SetLayerIndex()
	{
		if (blLayersSwitch != null)
		{
			blLayersSwitch.CurrentLayer = LayerIndex;
		}
	}
}
