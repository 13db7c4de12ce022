using UnityEngine;

public class BLLensFlaresControl : MonoBehaviour {

	public LensFlare[] lensFlares;
	public ActionStates lensFlareStatus = ActionStates.On;

	/// <summary>
	/// Toggles every flare. Busy holds during the loop, and the final On or Off is set only at the
	/// last element; with no flares the status goes back to what it was.
	/// </summary>
	public void LensSwitch()
	{
		if (lensFlareStatus != ActionStates.Busy)
		{
			ActionStates prevState = lensFlareStatus;
			lensFlareStatus = ActionStates.Busy;

			for (int i = 0; i < lensFlares.Length; i++)
			{
				switch(prevState)
				{
					case ActionStates.Off: 
					lensFlares[i].enabled = true;
					
					if (i == lensFlares.Length - 1) 
					{
						lensFlareStatus = ActionStates.On; 
					}
					
					break;
					case ActionStates.On: 
					lensFlares[i].enabled = false;
					
					if (i == lensFlares.Length - 1) 
					{
						lensFlareStatus = ActionStates.Off; 
					}
					
					break;
				}

			}
			if (lensFlares.Length == 0)
			{
				lensFlareStatus = prevState;
			}
		}
	}

	/// <summary>
	/// Ignored while Busy.
	/// </summary>
	public void LensOff()
	{
		if (lensFlareStatus != ActionStates.Busy)
		{
			lensFlareStatus = ActionStates.Off;
			for (int i = 0; i < lensFlares.Length; i++)
			{
				lensFlares[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Ignored while Busy.
	/// </summary>
	public void LensOn()
	{
		if (lensFlareStatus != ActionStates.Busy)
		{
			lensFlareStatus = ActionStates.On;
			for (int i = 0; i < lensFlares.Length; i++)
			{
				lensFlares[i].enabled = true;
			}
		}
	}

	public void Update()
	{
	}
	
}
