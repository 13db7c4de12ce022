// Stand-in for the TouchScript package's gestures. The host plays the touch screen: it sets a
// gesture's delta, then calls SetState, which raises StateChanged.
using System;
using UnityEngine;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public GestureStateChangeEventArgs(TouchScript.Gestures.Gesture.GestureState state)
		{
			State = state;
		}

		public TouchScript.Gestures.Gesture.GestureState State { get; private set; }
	}
}

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Changed,
			Recognized
		}

		public event EventHandler<TouchScript.Events.GestureStateChangeEventArgs> StateChanged;

		public void SetState(GestureState state)
		{
			if (StateChanged != null)
			{
				StateChanged(this, new TouchScript.Events.GestureStateChangeEventArgs(state));
			}
		}
	}

	public class TapGesture : Gesture
	{
	}

	public class PanGesture : Gesture
	{
		public Vector3 WorldDeltaPosition { get; set; }
	}

	public class ScaleGesture : Gesture
	{
		public float LocalDeltaScale { get; set; } = 1;
	}

	public class RotateGesture : Gesture
	{
		public float LocalDeltaRotation { get; set; }
	}
}
