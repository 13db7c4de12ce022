/*
 * On start, frees unused memory and assets, then gives every material on scene renderers the
 * shader that Shader.Find returns for the same name.
 */
using UnityEngine;

public class BLShadersFixAndBake : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		
		Renderer[] rendererComponents = (Renderer[]) FindObjectsOfType (typeof(Renderer));
		
		for(int a = 0; a < rendererComponents.Length; a++)
		{
			for(int b = 0; b < rendererComponents[a].sharedMaterials.Length; b++)
			{
				// Sets the shader on the shared material itself, so every renderer using that
				// material sees the change.
				rendererComponents[a].sharedMaterials[b].shader = Shader.Find(rendererComponents[a].sharedMaterials[b].shader.name);
			}
		}
	}
}
