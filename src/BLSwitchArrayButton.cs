/*
 * Reports its own UIWidget to the button group for highlighting, and does nothing if the object
 * has none.
 */
using UnityEngine;

public class BLSwitchArrayButton : MonoBehaviour 
{
	public BLSwitchArrayButtons blSwitchArrayButtons;
	
	public void SwitchToThisButton()
	{
		var currentWidget = GetComponent<UIWidget>();
		
		if(currentWidget != null)
		{
			blSwitchArrayButtons.UpdateColors(currentWidget);
		}
	}
}
