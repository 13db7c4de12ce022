/*
 * Keeps a set of overlay cameras matched to a main camera and switches them on and off, tracking
 * each camera's On or Off state in a parallel array. Start disables every camera and marks it Off.
 * Every frame, each overlay copies the main camera's projection matrix.
 */
using UnityEngine;

public class BLOverlayCamerasManager : MonoSingleton<BLOverlayCamerasManager>
{
	public Camera 		MainCamera;			
	public Camera[] 	OverlayCameras;

	ActionStates[] 		overlayCamerasState;	// current overlay camera state

	public ActionStates[] OverlayCamerasState 
	{ 
		get 
		{ 
			return overlayCamerasState; 
		} 
		
		set
		{
			overlayCamerasState = value;
		}
	}

	/// <summary>
	/// Toggles the camera at index and records its new state; a null slot is skipped, and any state
	/// other than Off or On is left unchanged.
	/// </summary>
	public void SwitchOverlayCamera(int index)
	{
		if (OverlayCameras[index] != null)
		{
			// Select a method for manipulate with overlay camera
			switch(overlayCamerasState[index])
			{
				case ActionStates.Off : 
				SwitchOnOverlayCamera(index);
				overlayCamerasState[index] = ActionStates.On;
				break;
				case ActionStates.On : 
				SwitchOffOverlayCamera(index);
				overlayCamerasState[index] = ActionStates.Off;
				break;
			}
		}
	}

	/// <summary>
	/// Enables every camera but leaves their recorded states as they were, while
	/// SwitchOffOverlayCameras also marks all of them Off.
	/// </summary>
	public void SwitchOnOverlayCameras()
	{
		SetStatusOverlayCameras(true);
	}

	/// <summary>
	/// This method and SwitchOffOverlayCamera change only the camera's enabled flag, not
	/// overlayCamerasState; SwitchOverlayCamera records the state itself.
	/// </summary>
	public void SwitchOnOverlayCamera(int index)
	{
		SetStatusOverlayCameras(index, true);
	}

	public void SwitchOffOverlayCameras()
	{
		SetStatusOverlayCameras(false);
		for (int i = 0; i < overlayCamerasState.Length; i++)
		{
			overlayCamerasState[i] = ActionStates.Off;
		}
	}

	public void SwitchOffOverlayCamera(int index)
	{
		SetStatusOverlayCameras(index, false);
	}

	void SetStatusOverlayCameras(bool state)
	{
		for (int i = 0; i < OverlayCameras.Length; i++)
		{
			if (OverlayCameras[i] != null)
			{
				OverlayCameras[i].enabled = state;
			}
		}
	}

	void SetStatusOverlayCameras(int index, bool state)
	{
		if (OverlayCameras[index] != null)
		{
			OverlayCameras[index].enabled = state;
		}
	}

	void Start () 
	{
		overlayCamerasState = new ActionStates[OverlayCameras.Length];

		for (int i = 0; i < overlayCamerasState.Length; i++)
		{
			overlayCamerasState[i] = ActionStates.Off;
			OverlayCameras[i].enabled = false;
		}
	}

	void Update () 
	{
		for (int i = 0; i < OverlayCameras.Length; i++)
		{
			// Keeps each overlay's perspective aligned with the main camera's, even when that
			// projection changes at runtime.
			OverlayCameras[i].projectionMatrix = MainCamera.projectionMatrix;
		}
	}
}
