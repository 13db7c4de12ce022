/*
 * Button hooks that pick a scroll-control environment by index or set the global time multiplier.
 * The rotation and texture-scroll components read that multiplier each frame.
 */
using UnityEngine;

public class BLSimpleTextureScrollControlButton : MonoBehaviour 
{
	public int scrollTextureIndex;
	public float speedValue;
	public BLSimpleTextureScrollControl scrollControl;
	
	public void SetTextureIndex()
	{
		scrollControl.ChangeEnviroment(scrollTextureIndex);
	}
	
	public void SetRotationValue()
	{
		MonoSingleton<BLGlobalSettings>.Instance.AdditionalTimeMultipler = speedValue;
	}
}
