using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads a scene bundle and then opens the scene it contains.
/// </summary>
public class BLTestSceneLoader : MonoBehaviour
{
    WWW www;
    // Use this for initialization
    IEnumerator Start ()
    {
        // Download file and load when it's complete.
        using (www = new WWW("https://ar.bundles-host.example/bundles/DodgeBundle_ios.unity3d"))
        {
            // Waits for the download to finish before reading error or bundle.
            yield return www;
 
            // Check for any download errors.
            if (www.error != null)
            {
                // A failed download ends the coroutine before any loading.
                throw new System.Exception("WWW download had an error:" + www.error);
            }
 
            // Load everything.
            www.assetBundle.LoadAll();
 
            // Load the level we want to load.
            AsyncOperation async = Application.LoadLevelAsync ("DodgeBundle");
            // The bundle must stay loaded until the level has finished loading.
            yield return async;
 
            // false keeps assets already loaded while releasing the bundle data.
            www.assetBundle.Unload (false);
        }
    }
 
    // Update is called once per frame
    void Update ()
    {
		// www is null until Start creates it.
		Debug.Log(www.progress);
    }
}
