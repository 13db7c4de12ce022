/*
 * Lets touch gestures move, rotate and scale an object with smoothing. Gesture handlers only build
 * up target values (finalPosition, finalRotation, finalScale), and Update eases the real transform
 * toward them with SmoothDamp. Position and rotation act on the parent when there is one, while
 * scale always acts on this object. Awake captures the starting pose, and ResetTransformations
 * restores it.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BLObjectGestures : MonoBehaviour 
{
	public RotationAxises RotationAxis;

	private PanGesture  panGesture;
	private ScaleGesture  scaleGesture;
	private RotateGesture  rotateGesture;

	private Transform mainTransform;

	public float MinScale = 0.7f;
	public float MaxScale = 1.6f;

	/// <summary>
	/// finalRotation is the target angle in degrees on the chosen axis, and currentRotation is the
	/// smoothed angle written each frame. Neither is read back from the transform, so both can run
	/// past 360 without wrapping.
	/// </summary>
	private float finalRotation;
	private float currentRotation;

	private Vector3 finalPosition;
	private float finalScale;

	public float smoothTime = 0.2f;

	/// <summary>
	/// SmoothDamp velocity state, one per channel, carried from frame to frame.
	/// </summary>
	Vector3  positionVelocity = Vector3.zero;
	float rotationVelocity = 0f;
	Vector3 scaleVelocity = Vector3.zero;

	public bool DrawGizoms = true;

	public void ResetTransformations()
	{
		// Restores the saved pose, then SetInitialValues resets the targets to it; without that
		// step Update would ease back toward the old targets.
		mainTransform.position = initialTransform.position;
		mainTransform.rotation = initialTransform.rotation;
		transform.localScale = initialTransform.localScale;
		
		SetInitialValues();
		SetInitialTransform();
	}

	/// <summary>
	/// The transform saved at start, one for each BLObjectGestures.
	/// </summary>
	struct InitialTransform
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale;
	}

	InitialTransform initialTransform;

	void SetInitialTransform()
	{
		initialTransform.position = mainTransform.position;
		initialTransform.rotation = mainTransform.rotation;
		initialTransform.localScale = transform.localScale;
	}

	void SetInitialValues()
	{
		panGesture = GetComponent<PanGesture>();
		scaleGesture = GetComponent<ScaleGesture>();
		rotateGesture = GetComponent<RotateGesture>();

		// With a parent, pans and rotations move the parent, so a gesture on this child drags the
		// whole group.
		mainTransform = transform.parent == null ? transform : transform.parent;
		finalPosition = mainTransform.position;
		finalScale = transform.localScale.x;

		Debug.Log(mainTransform.rotation);
		Debug.Log(mainTransform.localRotation);

		switch(RotationAxis)
		{
		case RotationAxises.X : finalRotation = mainTransform.localRotation.eulerAngles.x;
			break;
		case RotationAxises.Y : finalRotation = mainTransform.localRotation.eulerAngles.y; 
			break;
		case RotationAxises.Z : finalRotation = mainTransform.localRotation.eulerAngles.z;
			break;
		}

		currentRotation = finalRotation;
	}

	void Awake()
	{
		SetInitialValues();
		SetInitialTransform();

		if (panGesture != null) 
		{
			panGesture.StateChanged += (sender, e) =>
			{
				var gesture = sender as PanGesture;
				
				if (e.State == Gesture.GestureState.Changed)
				{
					finalPosition += gesture.WorldDeltaPosition;
				}
			};
		}
		
		if (scaleGesture != null)
		{
			scaleGesture.StateChanged += (sender, e) =>
			{
				var gesture = sender as ScaleGesture;
				
				if  (e.State == Gesture.GestureState.Changed)
				{
					// Multiplies by each event's scale delta, then clamps; e.g. finalScale 1.5
					// times a delta of 1.2 gives 1.8, which is clamped to MaxScale 1.6.
					finalScale = Mathf.Clamp(finalScale * gesture.LocalDeltaScale, MinScale, MaxScale);
				}
			};
		}
		
		if (rotateGesture != null)
		{
			rotateGesture.StateChanged += (sender, e) =>
			{
				var gesture = sender as RotateGesture;

				if  (e.State == Gesture.GestureState.Changed)
				{
					// Subtracted, so the angle on the chosen axis turns opposite in sign to the
					// gesture's delta.
					finalRotation -= gesture.LocalDeltaRotation;
				}
			};
		}
	}

	void Update()
	{
		if (panGesture != null)
		{
			mainTransform.position = Vector3.SmoothDamp(mainTransform.position, finalPosition, ref positionVelocity, smoothTime);
		}

		if (rotateGesture != null)
		{
			currentRotation = Mathf.SmoothDamp(currentRotation, finalRotation, ref rotationVelocity, smoothTime);

			switch(RotationAxis)
			{
			// Writes only the chosen axis and reuses the other two current Euler angles.
			case RotationAxises.Y: mainTransform.localRotation = Quaternion.Euler(mainTransform.localRotation.eulerAngles.x, currentRotation, mainTransform.localRotation.eulerAngles.z); 
				break;
			case RotationAxises.X: mainTransform.localRotation = Quaternion.Euler(currentRotation, mainTransform.localRotation.eulerAngles.y, mainTransform.localRotation.eulerAngles.z); 
				break;
			case RotationAxises.Z: mainTransform.localRotation = Quaternion.Euler(mainTransform.localRotation.eulerAngles.x, mainTransform.localRotation.eulerAngles.y, currentRotation); 
				break;
			}
		}

		if (scaleGesture != null)
		{
			// The target is uniform, built from localScale.x, so a non-uniform starting scale
			// becomes uniform whenever a scale gesture component is present.
			transform.localScale = Vector3.SmoothDamp(transform.localScale, new Vector3(finalScale, finalScale, finalScale), ref scaleVelocity, smoothTime);
		}
	}

	void OnDrawGizmos()
	{
		Transform objectTransform = transform;
		
		if (transform.parent != null)
		{
			objectTransform = transform.parent;
		}
		
		
		BoxCollider boxCollider = collider as BoxCollider;
		
		if (boxCollider != null && DrawGizoms)
		{
			Vector3 finalSize = new Vector3(boxCollider.size.x * objectTransform.localScale.x, boxCollider.size.y * objectTransform.localScale.y, boxCollider.size.z * objectTransform.localScale.z);
			
			Gizmos.color = new Color(0.6f, 0, 0, 0.7f);
			// Draws the collider's world-space bounds as a translucent red box when DrawGizoms is
			// set.
			Gizmos.DrawCube(boxCollider.bounds.center, boxCollider.bounds.size);
		}
	}
}
