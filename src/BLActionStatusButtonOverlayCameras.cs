/*
 * Shows and toggles the state of one overlay camera through the shared camera manager. A button
 * calls SwitchCameraByIndex, and Update picks the on or off sprite from the manager's state array
 * at the same index.
 */
using UnityEngine;

public class BLActionStatusButtonOverlayCameras : MonoBehaviour {

	public int index;

	public UISprite ActionStatusSprite;

	public string ActionStatusOffSprite;
	public string ActionStatusOnSprite;

	public void SwitchCameraByIndex()
	{
		BLOverlayCamerasManager.Instance.SwitchOverlayCamera(index);
	}

	void Start()
	{
		ActionStatusSprite = GetComponent<UISprite>();
	}
	
	void Update()
	{
		if (ActionStatusSprite != null && BLOverlayCamerasManager.Instance.OverlayCameras[index] != null)
		{
			if (BLOverlayCamerasManager.Instance.OverlayCamerasState[index] == ActionStates.Off)
			{
				ActionStatusSprite.spriteName = ActionStatusOffSprite;
			}
			else
			{
				ActionStatusSprite.spriteName = ActionStatusOnSprite;
			}
		}
	}
}
