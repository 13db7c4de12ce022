// Stand-in for the Vuforia package's image target. The host plays the camera: SetStatus sets the
// target's status and tells every registered handler.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		NOT_FOUND,
		DETECTED,
		TRACKED
	}

	readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
	Status status = Status.NOT_FOUND;

	public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
	{
		handlers.Add(trackableEventHandler);
	}

	public void SetStatus(Status newStatus)
	{
		Status previous = status;
		status = newStatus;
		foreach (ITrackableEventHandler handler in handlers.ToArray())
		{
			handler.OnTrackableStateChanged(previous, newStatus);
		}
	}
}
