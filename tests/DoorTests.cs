using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class DoorTests : SceneTest
{
	[Fact]
	public void TapsOpenAndCloseTheDoorAndATapWhileItMovesIsIgnored()
	{
		GameObject door = new GameObject("door", typeof(TapGesture), typeof(BLDoorController));
		BLDoorController controller = door.GetComponent<BLDoorController>();
		TapGesture tap = door.GetComponent<TapGesture>();

		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(25, 0.02f);
		float halfway = door.transform.localRotation.eulerAngles.y;
		Assert.InRange(halfway, 10f, 80f);
		Assert.Equal(ActionStates.Busy, controller.ActionStatus);

		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(26, 0.02f);
		Assert.Equal(90f, door.transform.localRotation.eulerAngles.y, 2);
		Assert.Equal(ActionStates.On, controller.ActionStatus);

		tap.SetState(Gesture.GestureState.Recognized);
		Frames.Play(51, 0.02f);
		Assert.Equal(0f, door.transform.localRotation.eulerAngles.y, 2);
		Assert.Equal(ActionStates.Off, controller.ActionStatus);
	}
}
