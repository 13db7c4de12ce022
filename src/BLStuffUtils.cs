/*
 * Button hooks that open the configured URL or load the scene named MainMenuName asynchronously.
 */
using UnityEngine;
using System.Collections;

public class BLStuffUtils : MonoBehaviour 
{
	public string URL;
	
	public string MainMenuName;
	
	public void OpenURL()
	{
		Application.OpenURL(URL);
	}
	
	AsyncOperation asyncLoader;
	
	public void LoadMainMenu()
	{
		StartCoroutine(LoadLevel());
	}

	public IEnumerator LoadLevel()
	{
		asyncLoader = Application.LoadLevelAsync(MainMenuName);
		
		// Yields until the scene load finishes.
		yield return asyncLoader;
	}
}
