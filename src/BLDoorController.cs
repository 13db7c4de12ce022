/*
 * Opens and closes a door by tweening its local rotation on one axis between two angles, toggled
 * by a tap gesture or by Interact. actionStatus stays Busy while a tween runs, which blocks new
 * open or close calls. When the tween completes, PostMotion flips the status relative to
 * prevStatus, the state before the move. Awake snaps the door to ClosedPosition so that the
 * starting Off state matches its pose.
 */
using UnityEngine;
using TouchScript.Gestures;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BLDoorController : MonoBehaviour 
{
	public RotationAxises DoorRotationAxis = RotationAxises.Y;

	public float ClosedPosition = 0.0f;
	public float OpenPostion = 90.0f;
	public float RotationTime = 1f;

	ActionStates actionStatus = ActionStates.Off;
	public ActionStates ActionStatus { get { return actionStatus; } }

	ActionStates prevStatus = ActionStates.Off;

	TapGesture tapGesture;

	Quaternion currentRotation;

	/// <summary>
	/// Keeps the other two Euler angles of the current local rotation and replaces only the chosen
	/// axis; e.g. on the Y axis with current (0,0,0) and OpenPostion 90, the target is (0,90,0).
	/// </summary>
	void TweenRotate(float finalPosition, float rotationTime)
	{
		Quaternion lookDesiredRot = Quaternion.Euler(Vector3.zero);
		
		switch(DoorRotationAxis)
		{
			case(RotationAxises.X): lookDesiredRot = Quaternion.Euler(finalPosition, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
			break;
			case(RotationAxises.Y): lookDesiredRot = Quaternion.Euler(transform.localRotation.eulerAngles.x, finalPosition, transform.localRotation.eulerAngles.z);
			break;
			case(RotationAxises.Z): lookDesiredRot = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, finalPosition);
			break;
		}

		HOTween.To(transform, rotationTime, new TweenParms().Prop("localRotation", new PlugQuaternion(lookDesiredRot, EaseType.EaseInOutSine)).OnComplete(PostMotion));
	}

	public void PostMotion()
	{
		// prevStatus holds the last settled state, so a finished move from Off ends On and a move
		// from On ends Off; Busy is never stored in it.
		switch(prevStatus)
		{
		case ActionStates.On:
			actionStatus = ActionStates.Off;
			prevStatus = actionStatus;
			break;
		case ActionStates.Off:
			actionStatus = ActionStates.On;
			prevStatus = actionStatus;
			break;
		}
	}

	public void OpenDoor()
	{
		if (actionStatus != ActionStates.Busy)
		{
			TweenRotate(OpenPostion, RotationTime);
			actionStatus = ActionStates.Busy;
		}
	}

	public void CloseDoor()
	{
		if (actionStatus != ActionStates.Busy)
		{
			TweenRotate(ClosedPosition, RotationTime);
			actionStatus = ActionStates.Busy;
		}
	}

	public void Interact()
	{
		Debug.Log(actionStatus);
		// Busy matches no case, so taps during a tween are ignored.
		switch (actionStatus)
		{
			case ActionStates.Off	: OpenDoor();
				break;
			case ActionStates.On	: CloseDoor();
				break;
		}
	}

	void Awake()
	{
		tapGesture = GetComponent<TapGesture>();
		if (tapGesture != null)
		{
			tapGesture.StateChanged += (sender, e) =>
			{
				if (e.State == Gesture.GestureState.Recognized)
				{
					Interact();
				}
			};
		}

		switch(DoorRotationAxis)
		{
			case(RotationAxises.X): transform.localRotation = Quaternion.Euler(ClosedPosition, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
				break;
			case(RotationAxises.Y): transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, ClosedPosition, transform.localRotation.eulerAngles.z);
				break;
			case(RotationAxises.Z): transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, ClosedPosition);
				break;
		}
	}

}
