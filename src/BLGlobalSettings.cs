/*
 * Pushes inspector values for ambient light and fog into Unity's RenderSettings through a
 * singleton. Awake and then every Update compare each value with a cached copy and write to
 * RenderSettings only when they differ, so inspector edits take effect at runtime.
 */
using UnityEngine;

public class BLGlobalSettings : MonoSingleton<BLGlobalSettings> {

	public bool FogEnabled;
	/// <summary>
	/// Starts false, so when FogEnabled is also false the first pass skips the write and leaves the
	/// scene's own fog flag in place.
	/// </summary>
	bool CachedFogEnabled;

	public Color GlobalAmbientLightColor = Color.white;
	/// <summary>
	/// Starts unlike the white default, so the first Awake pushes the ambient colour; so do the
	/// cached fog colour and density.
	/// </summary>
	Color CachedAmbientLightColor = Color.black;

	public Color FogColor = Color.white;
	Color CachedFogColor = Color.black;

	public float FogDensity = 0.01f;
	float CachedFogDensity = -1f;

	public float AdditionalTimeMultipler = 1.0f;

	/// <summary>
	/// Reads and writes RenderSettings.skybox directly, with no caching.
	/// </summary>
	public Material SkyboxMaterial
	{
		get{return RenderSettings.skybox;}
		set{RenderSettings.skybox = value;}
	}

	void Awake()
	{
		SetAmbientLightColor();
		SetFogValues();
	}

	void Update()
	{
		SetAmbientLightColor();
		SetFogValues();
	}

	void SetAmbientLightColor()
	{
		if (CachedAmbientLightColor != GlobalAmbientLightColor)
		{
			RenderSettings.ambientLight = GlobalAmbientLightColor;
			CachedAmbientLightColor = GlobalAmbientLightColor;
		}
	}

	void SetFogValues()
	{
		if (CachedFogEnabled != FogEnabled)
		{
			RenderSettings.fog = FogEnabled;
			CachedFogEnabled = FogEnabled;
		}

		if (CachedFogColor != FogColor)
		{
			RenderSettings.fogColor = FogColor;
			CachedFogColor = FogColor;
		}

		if (CachedFogDensity != FogDensity)
		{
			RenderSettings.fogDensity = FogDensity;
			CachedFogDensity = FogDensity;
		}
	}
}
