/*
 * Drives a door controller through taps in a simulated scene. A recognized tap starts the door
 * swinging, frames are stepped at a fixed delta, and the door's rotation and the controller's
 * ActionStatus are checked halfway through the swing, at the open end and after closing.
 */
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class DoorTests : SceneTest
{
	[Fact]
	public void TapsOpenAndCloseTheDoorAndATapWhileItMovesIsIgnored()
	{
		GameObject door = new GameObject("door");
		door.SetActive(false);
		TapGesture tap = door.AddComponent<TapGesture>();
		BLDoorController controller = door.AddComponent<BLDoorController>();
		// The 30 degree z tilt is set before activation, and the later asserts check that it
		// survives every swing.
		door.transform.localRotation = Quaternion.Euler(0, 0, 30);
		door.SetActive(true);

		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(25, 0.02f);
		float halfway = door.transform.localRotation.eulerAngles.y;
		Assert.InRange(halfway, 10f, 80f);
		Assert.Equal(ActionStates.Busy, controller.ActionStatus);

		// This tap lands while ActionStatus is Busy. The door still ends at exactly 90 after 26
		// more frames (51 in all, 1.02 s), so the tap must not reverse it.
		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(26, 0.02f);
		Assert.Equal(90f, door.transform.localRotation.eulerAngles.y, 2);
		Assert.Equal(30f, door.transform.localRotation.eulerAngles.z, 2);
		Assert.Equal(ActionStates.On, controller.ActionStatus);

		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(51, 0.02f);
		Assert.Equal(0f, door.transform.localRotation.eulerAngles.y, 2);
		Assert.Equal(30f, door.transform.localRotation.eulerAngles.z, 2);
		Assert.Equal(ActionStates.Off, controller.ActionStatus);
	}
}
