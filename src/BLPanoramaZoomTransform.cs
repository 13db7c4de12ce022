/*
 * Drives a camera's field of view from a pinch gesture: the gesture updates a target angle, and
 * Update eases the camera toward it.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BLPanoramaZoomTransform : MonoBehaviour 
{
	public float MinScale = 60.0f;
	public float MaxScale = 100.0f;
	public float SmoothTime = 0.2f;
	
	//------
	
	ScaleGesture scaleGesture;
	Camera panoramaCamera;
	
	float currentScale;
	float smoothVelocity;
	
	//------
	
	void Awake()
	{
		panoramaCamera = GetComponent<Camera>();
		
		scaleGesture = GetComponent<ScaleGesture>();
		scaleGesture.enabled = true;
		
		// Starts at the widest angle.
		currentScale = MaxScale;
		
		scaleGesture.StateChanged+= (object sender, TouchScript.Events.GestureStateChangeEventArgs e) => {
			var gesture = sender as ScaleGesture;
			
			if(e.State == Gesture.GestureState.Changed)
			{
				// Spreading the fingers to a delta of 1.1 multiplies by 0.9, for example turning
				// 100 into 90 and narrowing the view. The result stays within MinScale..MaxScale.
				currentScale = Mathf.Clamp(currentScale * (2.0f - gesture.LocalDeltaScale), MinScale, MaxScale);
			}
		};
	}
	
	void Update()
	{
		// SmoothDamp eases the angle toward the target in about SmoothTime seconds, carrying its
		// velocity between frames in smoothVelocity.
		panoramaCamera.fieldOfView = Mathf.SmoothDamp(panoramaCamera.fieldOfView, currentScale, ref smoothVelocity, SmoothTime);
	}
}
