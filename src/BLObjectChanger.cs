/*
 * Swaps placed objects for copies of a chosen model prefab. Each copy keeps the old object's
 * position, rotation, parent and local scale, and the array then refers to the new instances so
 * later swaps replace them.
 */
using UnityEngine;

public class BLObjectChanger : MonoBehaviour {

	public GameObject[] objectsToChange;
	public GameObject[] objectModels;

	int currentModel = 0;
	public int CurrentModel { get { return currentModel; } }

	void Update () 
	{
		
	}

	public void SetCurrentModel(int currentModel)
	{
		if (objectsToChange.Length > 0 && objectModels.Length > 0)
		{
			this.currentModel = currentModel;

			for (int i = 0; i < objectsToChange.Length; i++)
			{
				Transform transformItem = objectsToChange[i].transform;
				// Destroy takes effect at the end of the frame, so transformItem can still be read
				// below.
				Destroy(objectsToChange[i]);
				objectsToChange[i] = (GameObject)Instantiate(objectModels[currentModel], transformItem.position, transformItem.rotation);
				objectsToChange[i].transform.parent = transformItem.parent;
				objectsToChange[i].transform.localScale = transformItem.localScale;
			}
		}
	}
}
