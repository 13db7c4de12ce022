/*
 * Spins this object about a chosen axis each frame, scaled by the global time multiplier.
 */
using UnityEngine;

public class BLSimpleObjectRotation : MonoBehaviour 
{
	public enum RotationAxises
	{
	    Up, Down, Forward, Back, Left, Right
	}
	
	/// <summary>
	/// Indexed by the enum's integer value, so its order must match RotationAxises.
	/// </summary>
	Vector3[] rotationVectors = new Vector3[] {Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.left, Vector3.right};
	
	public RotationAxises RotationAxis;
	
	RotationAxises cachedRotationAxis;
	
	public float RotationSpeed = 200;
	
	Vector3 rotationVector = Vector3.zero;

	void Awake()
	{
		SetNewRotationVector();
	}
	
	float additionalTimeMultipler = 1.0f;
	
	void Update()
	{
		// Picks up an axis changed in the inspector while the game is running.
		if(cachedRotationAxis != RotationAxis)
		{
			SetNewRotationVector();
		}
		
		if(MonoSingleton<BLGlobalSettings>.Instance != null)
		{
			additionalTimeMultipler = MonoSingleton<BLGlobalSettings>.Instance.AdditionalTimeMultipler;
		}
		
		// Rotate takes degrees: at a speed of 200 and a multiplier of 1, a 0.02 s frame turns the
		// object 4 degrees.
		transform.Rotate(rotationVector, Time.deltaTime * RotationSpeed * additionalTimeMultipler);
	}
	
	void SetNewRotationVector()
	{
		rotationVector = rotationVectors[(int) RotationAxis];
		cachedRotationAxis = RotationAxis;
	}
}
