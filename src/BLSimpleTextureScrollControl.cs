/*
 * Switches a renderer's environment textures, lightmap and scroll value by index. Each frame it
 * writes the scroll value, scaled by the global time multiplier, into one of the renderer's
 * materials.
 */
using UnityEngine;

public class BLSimpleTextureScrollControl : MonoBehaviour 
{
	public int SubMaterialNumber;
	public string[] EnvTextures;
	public string[] TextureProps;
	public float[] ScrollValues;
	public string ScrollProperty = "_ScrollY";
	public float ScrollValue = 1.0f;

	public int[] lightmapIndexes;
	
	int currentEnvironment;
	public int CurrentEnvironment
	{
		get{return currentEnvironment;}
	}
	
	float additionalTimeMultipler = 1.0f;

	void Awake()
	{
		ChangeEnviroment(0);
	}
	
	void Update()
	{
		if(MonoSingleton<BLGlobalSettings>.Instance != null)
		{
			additionalTimeMultipler = MonoSingleton<BLGlobalSettings>.Instance.AdditionalTimeMultipler;
		}
		
		// Writes a value rather than accumulating an offset, so it changes only when ScrollValue
		// or the multiplier does.
		renderer.sharedMaterials[SubMaterialNumber].SetFloat(ScrollProperty , ScrollValue * additionalTimeMultipler);
	}
	
	public void ChangeEnviroment(int currentEnvironment)
	{
		// If any of the three arrays is empty, nothing changes, including CurrentEnvironment. The
		// index must be valid for EnvTextures, lightmapIndexes and ScrollValues.
		if(EnvTextures.Length > 0 && TextureProps.Length > 0 && ScrollValues.Length > 0)
		{
			for(int i = 0; i < TextureProps.Length; i++)
			{
				// Loads the same texture for each property name, so every listed property gets
				// that environment's texture.
				var tex2d = Resources.Load(EnvTextures[currentEnvironment], typeof(Texture2D)) as Texture2D;
				
				renderer.sharedMaterials[SubMaterialNumber].SetTexture(TextureProps[i], tex2d);
				Resources.UnloadUnusedAssets();
				
			}
			
			renderer.lightmapIndex = lightmapIndexes[currentEnvironment];
			
			ScrollValue = ScrollValues[currentEnvironment];
			// The parameter hides the field, hence the this qualifier.
			this.currentEnvironment = currentEnvironment;
		}
	}
}
