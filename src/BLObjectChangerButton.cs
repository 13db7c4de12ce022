/*
 * Button handler that swaps a BLObjectChanger's objects to the model at blObjectIndex.
 */
using UnityEngine;

public class BLObjectChangerButton : MonoBehaviour {

	public BLObjectChanger blObjectChanger;
	public int blObjectIndex;

	public void ChangeObject()
	{
		blObjectChanger.SetCurrentModel(blObjectIndex);
	}
}
