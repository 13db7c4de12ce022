/*
 * Keeps one highlighted button in a group. Each entry pairs the widget that is clicked with the
 * widget that gets recolored.
 */
using UnityEngine;

[System.Serializable]
public class UISwitcherWidgets
{
    public UIWidget interactWidget;
    public UIWidget decorateWidget;
}

public class BLSwitchArrayButtons : MonoBehaviour 
{
	[SerializeField]
	public UISwitcherWidgets[] switcherWidgets;

    public Color normalColor = Color.white;
    public Color selectedColor = Color.gray;

	[SerializeField]
	private int currentSelectedButton;
	public int CurrentSelectedButton
    {
        get
        {
            return this.currentSelectedButton;
        }
        set
        {
            // Only stores the index; colors change only in Awake or UpdateColors.
            this.currentSelectedButton = value;
        }
    }
	
	//------
	
	void Awake()
	{
		// Other entries keep their authored colors until the first UpdateColors call.
		switcherWidgets[currentSelectedButton].decorateWidget.color = selectedColor;
	}
	
	public void UpdateColors(UIWidget currentWidget)
	{
		for(int i = 0; i < switcherWidgets.Length; i++)
		{
			// If nothing matches, every entry gets the normal color and the stored index is kept.
			if(switcherWidgets[i].interactWidget.Equals(currentWidget))
			{
				switcherWidgets[i].decorateWidget.color = selectedColor;
				
				currentSelectedButton = i;
			}
			else
			{
				switcherWidgets[i].decorateWidget.color = normalColor;
			}
		}
	}
}
