using UnityEngine;

/// <summary>
/// The image target's handler: while its target is detected or tracked it is On and Enabled, and
/// the renderers and colliders under it are shown; otherwise Off and hidden.
/// </summary>
public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	private TrackableBehaviour trackableBehaviour;

	ActionStates actionState = ActionStates.Off;
	public ActionStates ActionState { get { return actionState; } }

	public bool Enabled { get; private set; }

	void Start()
	{
		trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour != null)
		{
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		Enabled = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED;
		actionState = Enabled ? ActionStates.On : ActionStates.Off;

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = Enabled;
		}

		Collider[] colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = Enabled;
		}
	}
}
