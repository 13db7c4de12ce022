/*
 * Holds the inspector-assigned panel controllers and instantly hides all of them except the one
 * passed in, compared by reference. Panels not in the list are left alone.
 */
using UnityEngine;

public class BLPanelsDispatcher : MonoSingleton<BLPanelsDispatcher> 
{
	public BLPanelVisibilityController[] panelVisibleControllers;
	
	public void HideAllPanels(BLPanelVisibilityController currentController)
	{
		for(int i = 0; i < panelVisibleControllers.Length; i++)
		{
			if(panelVisibleControllers[i] != currentController)
			{
				panelVisibleControllers[i].FastHide();
			}
		}
	}
}
