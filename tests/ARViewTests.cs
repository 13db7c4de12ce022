/*
 * Scene tests that build GameObjects by hand, advance the scene with Frames.Play and assert on
 * what the AR view's components do: fading panels, panels and models that follow tracking, overlay
 * cameras, eased gestures, the panorama swap, the panorama zoom and tinted switch buttons. The
 * helpers Target, Panel and Model build the fixtures. Panels and models are created inactive and
 * configured before activation, so their components see the settings when they wake. Frame counts
 * matter: a panel with InteractionTime 0.5 is expected to be half faded after 12 frames and done
 * after 26, and eased motion is expected to settle within 60.
 */
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class ARViewTests : SceneTest
{
	/// <summary>
	/// An image target with its handler, already started.
	/// </summary>
	static TrackableBehaviour Target(out DefaultTrackableEventHandler handler)
	{
		// One object carries both the trackable and the handler, so a status set on the target
		// reaches the handler on the same object.
		GameObject target = new GameObject("target", typeof(TrackableBehaviour), typeof(DefaultTrackableEventHandler));
		handler = target.GetComponent<DefaultTrackableEventHandler>();
		Frames.Play();
		return target.GetComponent<TrackableBehaviour>();
	}

	/// <summary>
	/// Gives each panel either a UIWidget or a UIPanel as the thing whose alpha is faded, plus a
	/// child with a BoxCollider and UIDragScrollView that the panel turns on and off.
	/// InteractionTime is 0.5 for every panel, and the frame counts in the tests are chosen against
	/// it.
	/// </summary>
	static BLPanelVisibilityController Panel(DefaultTrackableEventHandler handler = null, bool widget = true)
	{
		GameObject panel = new GameObject("panel");
		// The panel stays inactive until the controller's fields are set, so they are in place
		// when it wakes.
		panel.SetActive(false);
		if (widget)
		{
			panel.AddComponent<UIWidget>();
		}
		else
		{
			panel.AddComponent<UIPanel>();
		}
		GameObject button = new GameObject("button", typeof(BoxCollider), typeof(UIDragScrollView));
		button.transform.parent = panel.transform;
		BLPanelVisibilityController controller = panel.AddComponent<BLPanelVisibilityController>();
		controller.InteractionTime = 0.5f;
		// A null handler gives a panel that opens on Interact whatever the tracking, as the first
		// test expects; with a handler it opens only while tracked.
		controller.TrackableEventHander = handler;
		panel.SetActive(true);
		// 30 frames let the panel settle into its hidden starting state, which the tests assert at
		// once.
		Frames.Play(30);
		return controller;
	}

	[Fact]
	public void APanelStartsHiddenAndInteractFadesItInAndOut()
	{
		BLPanelVisibilityController panel = Panel();
		UIWidget widget = panel.GetComponent<UIWidget>();
		Collider collider = panel.GetComponentInChildren<Collider>();
		UIDragScrollView drag = panel.GetComponentInChildren<UIDragScrollView>();
		// Boxed arrays check all four values in one assertion; 0f must be a float so that it
		// equals the boxed alpha.
		Assert.Equal(new object[] { 0f, false, false, ActionStates.Off }, new object[] { widget.alpha, collider.enabled, drag.enabled, panel.CurrentActionStatus });

		panel.Interact();
		// Twelve frames are about half of the 0.5 fade, so alpha is somewhere in the middle rather
		// than at either end.
		Frames.Play(12);
		Assert.InRange(widget.alpha, 0.3f, 0.7f);
		// 12 + 14 = 26 frames in all, enough to finish the fade, after which the collider and drag
		// view are enabled.
		Frames.Play(14);
		Assert.Equal(new object[] { 1f, true, true, ActionStates.On }, new object[] { widget.alpha, collider.enabled, drag.enabled, panel.CurrentActionStatus });

		// A second Interact on an open panel closes it with the same fade, back to the starting
		// state.
		panel.Interact();
		Frames.Play(26);
		Assert.Equal(new object[] { 0f, false, false, ActionStates.Off }, new object[] { widget.alpha, collider.enabled, drag.enabled, panel.CurrentActionStatus });
	}

	[Fact]
	public void AUIPanelFadesAsAWidgetDoes()
	{
		BLPanelVisibilityController panel = Panel(widget: false);
		// The UIPanel's alpha starts at 1 on the object, so this 0 shows the controller fades a
		// UIPanel as it does a widget.
		Assert.Equal(0f, panel.GetComponent<UIPanel>().alpha);

		panel.Interact();
		Frames.Play(26);
		Assert.Equal(1f, panel.GetComponent<UIPanel>().alpha);
	}

	[Fact]
	public void ATrackedPanelOpensOnlyWhileItsTargetIsTrackedAndHidesAtOnceWhenLost()
	{
		DefaultTrackableEventHandler handler;
		TrackableBehaviour target = Target(out handler);
		BLPanelVisibilityController panel = Panel(handler);

		// Not tracked yet, so Interact must leave the panel Off even after a full fade's worth of
		// frames.
		panel.Interact();
		Frames.Play(26);
		Assert.Equal(ActionStates.Off, panel.CurrentActionStatus);

		target.SetStatus(TrackableBehaviour.Status.TRACKED);
		panel.Interact();
		Frames.Play(26);
		Assert.Equal(ActionStates.On, panel.CurrentActionStatus);

		// Losing the target must close the panel within one frame with alpha already 0, not after
		// a fade.
		target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		Frames.Play();
		Assert.Equal(ActionStates.Off, panel.CurrentActionStatus);
		Assert.Equal(0f, panel.GetComponent<UIWidget>().alpha);
	}

	[Fact]
	public void HideOtherPanelsOnAnOpenPanelHidesTheOthers()
	{
		BLPanelVisibilityController first = Panel(), second = Panel();
		// The dispatcher singleton's list is set directly, so HideOtherPanels sees exactly these
		// two panels.
		BLPanelsDispatcher.Instance.panelVisibleControllers = new[] { first, second };
		// Called while both are closed, it must not stop the second panel from opening afterwards.
		first.HideOtherPanels();
		second.Interact();
		Frames.Play(26);
		Assert.Equal(ActionStates.On, second.CurrentActionStatus);

		first.Interact();
		Frames.Play(26);
		// No frames run between this call and the asserts, so the second panel must be switched
		// Off at once.
		first.HideOtherPanels();
		Assert.Equal(ActionStates.Off, second.CurrentActionStatus);
		Assert.Equal(ActionStates.On, first.CurrentActionStatus);

		second.Interact();
		// Five frames leave the second panel part way through opening; hiding it then must still
		// end at Off with alpha 0.
		Frames.Play(5);
		first.HideOtherPanels();
		Frames.Play(26);
		Assert.Equal(new object[] { ActionStates.Off, 0f }, new object[] { second.CurrentActionStatus, second.GetComponent<UIWidget>().alpha });
	}

	[Fact]
	public void TheTargetShowsItsChildrenAndTheStatusButtonItsSpriteOnlyWhileTracked()
	{
		DefaultTrackableEventHandler handler;
		TrackableBehaviour target = Target(out handler);
		// The child has a Renderer and a Collider because the handler switches both on and off
		// with tracking.
		GameObject model = new GameObject("model", typeof(Renderer), typeof(BoxCollider));
		model.transform.parent = target.transform;
		BLActionStatusButton button = new GameObject("status", typeof(UISprite), typeof(BLActionStatusButton)).GetComponent<BLActionStatusButton>();
		// dteh links the button to the handler whose tracking decides its sprite.
		button.dteh = handler;
		button.ActionStatusOnSprite = "eye-open";
		button.ActionStatusOffSprite = "eye-closed";

		// DETECTED must count as tracked, just as TRACKED does.
		target.SetStatus(TrackableBehaviour.Status.DETECTED);
		Frames.Play();
		Assert.Equal(new object[] { "eye-open", true, true }, new object[] { button.ActionStatusSprite.spriteName, model.renderer.enabled, model.GetComponent<Collider>().enabled });

		target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		Frames.Play();
		Assert.Equal(new object[] { "eye-closed", false, false }, new object[] { button.ActionStatusSprite.spriteName, model.renderer.enabled, model.GetComponent<Collider>().enabled });
	}

	[Fact]
	public void OverlayCamerasSwitchOneOrAllAndFollowTheMainProjection()
	{
		Camera main = new GameObject("main", typeof(Camera)).GetComponent<Camera>();
		Camera[] overlays = { new GameObject("a", typeof(Camera)).GetComponent<Camera>(), new GameObject("b", typeof(Camera)).GetComponent<Camera>() };
		GameObject holder = new GameObject("overlays");
		// The manager stays inactive until MainCamera and OverlayCameras are set.
		holder.SetActive(false);
		BLOverlayCamerasManager manager = holder.AddComponent<BLOverlayCamerasManager>();
		manager.MainCamera = main;
		manager.OverlayCameras = overlays;
		holder.SetActive(true);
		BLActionStatusButtonOverlayCameras[] buttons = new BLActionStatusButtonOverlayCameras[2];
		for (int i = 0; i < 2; i++)
		{
			buttons[i] = new GameObject("button", typeof(UISprite), typeof(BLActionStatusButtonOverlayCameras)).GetComponent<BLActionStatusButtonOverlayCameras>();
			buttons[i].index = i;
			buttons[i].ActionStatusOnSprite = "on";
			buttons[i].ActionStatusOffSprite = "off";
		}
		// The main field of view is changed before the first frame, so matching projection
		// matrices afterwards shows the overlays copy the main camera's projection.
		main.fieldOfView = 40;
		Frames.Play();
		// Overlays start disabled, and each button shows its off sprite.
		Assert.Equal(new object[] { false, false, "off" }, new object[] { overlays[0].enabled, overlays[1].enabled, buttons[0].ActionStatusSprite.spriteName });
		Assert.Equal(main.projectionMatrix, overlays[1].projectionMatrix);

		// The button with index 1 must switch only overlay 1 and change only its own sprite.
		buttons[1].SwitchCameraByIndex();
		Frames.Play();
		Assert.Equal(new object[] { false, true, "off", "on" }, new object[] { overlays[0].enabled, overlays[1].enabled, buttons[0].ActionStatusSprite.spriteName, buttons[1].ActionStatusSprite.spriteName });

		// A second call turns the same overlay off again at once, without a frame.
		buttons[1].SwitchCameraByIndex();
		Assert.False(overlays[1].enabled);
		manager.SwitchOnOverlayCameras();
		Assert.True(overlays[0].enabled && overlays[1].enabled);
		buttons[0].SwitchCameraByIndex();
		// After one overlay was already turned off by a button, SwitchOffOverlayCameras must still
		// leave both cameras off and both states Off.
		manager.SwitchOffOverlayCameras();
		Assert.Equal(new object[] { false, false, ActionStates.Off, ActionStates.Off }, new object[] { overlays[0].enabled, overlays[1].enabled, manager.OverlayCamerasState[0], manager.OverlayCamerasState[1] });
	}

	/// <summary>
	/// The model sits under an anchor. The tests expect the anchor to take position and rotation
	/// and the model to take local scale, and reset restores all three. The model stays inactive
	/// until RotationAxis is set.
	/// </summary>
	static BLObjectGestures Model(Vector3 at)
	{
		GameObject anchor = new GameObject("anchor");
		anchor.transform.position = at;
		GameObject model = new GameObject("model");
		model.SetActive(false);
		model.transform.parent = anchor.transform;
		model.AddComponent<PanGesture>();
		model.AddComponent<ScaleGesture>();
		model.AddComponent<RotateGesture>();
		BLObjectGestures gestures = model.AddComponent<BLObjectGestures>();
		gestures.RotationAxis = RotationAxises.Y;
		model.SetActive(true);
		return gestures;
	}

	[Fact]
	public void GesturesPanPinchAndTwistEasedThenResetBringsItBack()
	{
		BLObjectGestures gestures = Model(Vector3.zero);
		Transform anchor = gestures.transform.parent;
		// Each gesture is given its delta and put in the Changed state by hand, which the
		// component is expected to act on.
		gestures.GetComponent<PanGesture>().WorldDeltaPosition = new Vector3(2, 0, 0);
		gestures.GetComponent<PanGesture>().SetState(Gesture.GestureState.Changed);
		gestures.GetComponent<ScaleGesture>().LocalDeltaScale = 3;
		gestures.GetComponent<ScaleGesture>().SetState(Gesture.GestureState.Changed);
		gestures.GetComponent<RotateGesture>().LocalDeltaRotation = -30;
		gestures.GetComponent<RotateGesture>().SetState(Gesture.GestureState.Changed);

		Frames.Play();
		// After one frame the anchor is part way to x = 2, so movement is eased, not applied in
		// one step.
		Assert.InRange(anchor.position.x, 0.01f, 1.9f);
		Frames.Play(60);
		Assert.Equal(2f, anchor.position.x, 2);
		// A pinch factor of 3 is expected to end at MaxScale, not at 3.
		Assert.Equal(gestures.MaxScale, gestures.transform.localScale.x, 2);
		// A twist of -30 is expected to end as a Y angle of 30.
		Assert.Equal(30f, anchor.rotation.eulerAngles.y, 1);

		// Reset acts at once: no frames run before the asserts.
		gestures.ResetTransformations();
		Assert.Equal(new[] { 0f, 1f, 0f }, new[] { anchor.position.x, gestures.transform.localScale.x, anchor.rotation.eulerAngles.y });
	}

	[Fact]
	public void EachGestureObjectResetsToItsOwnStart()
	{
		BLObjectGestures first = Model(new Vector3(1, 0, 0));
		// A second model with its own start at x = 5 checks that one object's start position does
		// not leak into another's.
		Model(new Vector3(5, 0, 0));
		first.GetComponent<PanGesture>().WorldDeltaPosition = new Vector3(1, 0, 0);
		first.GetComponent<PanGesture>().SetState(Gesture.GestureState.Changed);
		Frames.Play(60);

		first.ResetTransformations();
		// The first model returns to its own start at x = 1, not to 5 or to the origin.
		Assert.Equal(1f, first.transform.parent.position.x, 3);
	}

	[Fact]
	public void AnIconSwapsToItsPanoramaAndCloseSwapsBack()
	{
		GameObject ar = new GameObject("ar"), panorama = new GameObject("panorama");
		GameObject holder = new GameObject("panoramas");
		// The manager stays inactive until both object arrays are set.
		holder.SetActive(false);
		BLPanoramaManager manager = holder.AddComponent<BLPanoramaManager>();
		manager.ARObjects = new[] { ar };
		manager.PanoramaObjects = new[] { panorama };
		holder.SetActive(true);
		// The icon and the close component sit on one object, as the last step fetches the close
		// component from the icon.
		BLPanoramaIcon icon = new GameObject("icon", typeof(BLPanoramaIcon), typeof(BLPanoramaClose)).GetComponent<BLPanoramaIcon>();
		// The expected skybox name after the swap is this same string.
		icon.skyBoxMaterial = "Skies/Beach";
		Frames.Play();
		// Before any swap the AR objects are active, the panorama is hidden and no skybox is set.
		Assert.Equal(new object[] { true, false, null }, new object[] { ar.activeSelf, panorama.activeSelf, RenderSettings.skybox });

		icon.SetSkyBoxMaterial();
		Assert.Equal(new object[] { false, true, "Skies/Beach" }, new object[] { ar.activeSelf, panorama.activeSelf, RenderSettings.skybox.name });

		icon.GetComponent<BLPanoramaClose>().ClosePanorama();
		Assert.Equal(new object[] { true, false, null }, new object[] { ar.activeSelf, panorama.activeSelf, RenderSettings.skybox });
	}

	[Fact]
	public void APinchOnThePanoramaCameraNarrowsOrWidensItsViewWithinRange()
	{
		GameObject camera = new GameObject("panorama camera", typeof(Camera), typeof(ScaleGesture), typeof(BLPanoramaZoomTransform));
		Camera view = camera.GetComponent<Camera>();
		ScaleGesture pinch = camera.GetComponent<ScaleGesture>();
		Frames.Play(60);
		// Left alone for 60 frames, the view settles at a field of view of 100.
		Assert.Equal(100f, view.fieldOfView, 2);

		pinch.LocalDeltaScale = 1.6f;
		pinch.SetState(Gesture.GestureState.Changed);
		Frames.Play();
		// One frame after the pinch, the view is between 100 and 60, so the zoom is eased.
		Assert.InRange(view.fieldOfView, 60.5f, 99.5f);
		Frames.Play(60);
		Assert.Equal(60f, view.fieldOfView, 2);

		pinch.LocalDeltaScale = 0.5f;
		pinch.SetState(Gesture.GestureState.Changed);
		Frames.Play(60);
		// Widening from 60 by a factor of 0.5 is expected to end at 90, not back at 100.
		Assert.Equal(90f, view.fieldOfView, 2);
	}

	[Fact]
	public void SwitchButtonsTintTheChosenDecorationOnly()
	{
		UISwitcherWidgets[] widgets = new UISwitcherWidgets[3];
		BLSwitchArrayButton[] buttons = new BLSwitchArrayButton[3];
		GameObject group = new GameObject("group");
		// The group stays inactive so switcherWidgets and CurrentSelectedButton are set before the
		// switcher starts.
		group.SetActive(false);
		BLSwitchArrayButtons switcher = group.AddComponent<BLSwitchArrayButtons>();
		for (int i = 0; i < 3; i++)
		{
			buttons[i] = new GameObject("button", typeof(UIWidget), typeof(BLSwitchArrayButton)).GetComponent<BLSwitchArrayButton>();
			buttons[i].blSwitchArrayButtons = switcher;
			// Each pair joins the button's own widget with a separate decoration widget; only the
			// decoration is tinted.
			widgets[i] = new UISwitcherWidgets { interactWidget = buttons[i].GetComponent<UIWidget>(), decorateWidget = new GameObject("decoration", typeof(UIWidget)).GetComponent<UIWidget>() };
		}
		switcher.switcherWidgets = widgets;
		switcher.CurrentSelectedButton = 1;
		group.SetActive(true);
		// On start, the chosen index 1 is tinted gray and the others keep white.
		Assert.Equal(new[] { Color.white, Color.gray, Color.white }, new[] { widgets[0].decorateWidget.color, widgets[1].decorateWidget.color, widgets[2].decorateWidget.color });

		// SwitchToThisButton moves the gray tint to this button's decoration, clears it from the
		// old one and updates the index.
		buttons[2].SwitchToThisButton();
		Assert.Equal(new[] { Color.white, Color.white, Color.gray }, new[] { widgets[0].decorateWidget.color, widgets[1].decorateWidget.color, widgets[2].decorateWidget.color });
		Assert.Equal(2, switcher.CurrentSelectedButton);
	}
}
