/*
 * Each frame, shows the off or on sprite name according to a tracker handler's Enabled flag. It
 * does nothing while the sprite or the handler is missing.
 */
using UnityEngine;

public class BLActionStatusButton : MonoBehaviour
{

	public DefaultTrackableEventHandler dteh;

	public UISprite ActionStatusSprite;

	public string ActionStatusOffSprite;
	public string ActionStatusOnSprite;
		
	void Start()
	{
		ActionStatusSprite = GetComponent<UISprite>();
	}

	void Update()
	{
		if (ActionStatusSprite != null && dteh != null)
		{
			if (dteh.Enabled == false)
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
