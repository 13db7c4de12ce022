/*
 * Once at start, estimates the device's capability and picks a Low, Medium or High tier. It
 * applies that tier as a Unity quality level and a global shader LOD cap.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class BLQualityManager : MonoBehaviour 
{
	Quality currentQuality;
	public float minFramerate = 14.0f;
	float currentFramerate;

	void Start()
	{
		DetectQuality();
		ApplyQualitySettings();
	}

	//----
	
	void DetectQuality()
	{
		int fillrate = SystemInfo.graphicsPixelFillrate;
		int shaderLevel = SystemInfo.graphicsShaderLevel;
		int vram = SystemInfo.graphicsMemorySize;
		int cores = SystemInfo.processorCount;
		
		float pixels = Screen.width * Screen.height + 120000;
		
		// Worked example: a 1280x720 screen gives 1041600 pixels, and times 14/1000000 that is
		// 14.58.
		float targetFill = pixels * (minFramerate / 1000000.0f);
		
		// One chain: under 10 (1000), under 20 (1300), under 30 (2000), else 3000; the reported
		// fillrate is always replaced.
		if (shaderLevel < 10) fillrate = 1000;
		
		else if (shaderLevel < 20) fillrate = 1300;
		
		else if (shaderLevel < 30) fillrate = 2000;
		
		else fillrate = 3000;
		
		// Continuing the example: shader level 30 gives 3000, four cores double it to 6000, and
		// 1024 MB of VRAM doubles it to 12000.
		if (cores >= 6) fillrate *= 3;
		else if (cores >= 3) fillrate *= 2;
		
		if (vram >= 512) fillrate *= 2;
		else if (vram <= 128) fillrate /= 2;
		
		float[] rateTable = {5, 30, 80, 130};
		
		Quality[] levels = {Quality.Low, Quality.Medium, Quality.High};
		
		int bestLevel = 0;

		// Steps up one tier for each threshold the fillrate beats. 12000 exceeds 14.58*30 = 437
		// and 14.58*80 = 1166, so the example ends at High. Only the second and third table
		// entries are read.
		for (int i = 0; i < levels.Length - 1; i++)
		{
			if (fillrate <= targetFill * rateTable[i + 1])
				break;
			
			bestLevel = i + 1;
		}
		
		currentQuality =  levels[bestLevel];
	}

	//-----
	
	void ApplyQualitySettings()
	{
		switch(currentQuality)
		{
			case Quality.Low:
			
				// Tiers map to quality level indices 0, 1 and 2 of the project's quality settings.
				QualitySettings.SetQualityLevel(0);
				Shader.globalMaximumLOD = 100;
				
				break;
				
			case Quality.Medium:
			
				QualitySettings.SetQualityLevel(1);
				Shader.globalMaximumLOD = 200;
				break;
				
			case Quality.High:
			
				QualitySettings.SetQualityLevel(2);
				Shader.globalMaximumLOD = 300;
				break;
		}
	}
}
