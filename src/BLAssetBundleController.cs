/*
 * Drives one asset bundle entry in the UI: it shows the bundle's name and preview image, and on
 * request downloads the bundle's bytes to local storage. To get the preview it checks a local
 * SQLite table and, depending on assetStatus, either loads the saved image file or asks a remote
 * file service, fetching from the cloud when the local copy is older or missing. assetStatus moves
 * from None or NeedUpdate to Updating, then to Updated or back to NeedUpdate. Both image
 * coroutines share imageLoader and localBundleTexture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class BLAssetBundleController : MonoBehaviour {

	/// <summary>
	/// Must be set before UpdateBundleView or a download runs; its url, id, name and bundleImage
	/// fields are read.
	/// </summary>
	public BLAssetBundleObject assetBundleObject;
	/// <summary>
	/// Picks the image path in GetAssetBundleImage: Updated loads only the local image, None or
	/// NeedUpdate query the cloud, and Updating does neither.
	/// </summary>
	[SerializeField]public AssetStatuses assetStatus;
	public Texture BundleClearTexture;
	public UITexture BundleTextureView;
	public UIButton LoadButtonView;
	public UIButton DownloadButtonView;
	public UILabel NameLabelView;

	/// <summary>
	/// Holds the current image request; both image coroutines assign and dispose it.
	/// </summary>
	private WWW imageLoader;
	private WWW bundleLoader;
	private Texture2D localBundleTexture;

	
	/// <summary>
	/// Yields until the request finishes; on success the bundle is saved as
	/// ApplicationResourcesPath plus the object's id.
	/// </summary>
	public IEnumerator DownloadCurrentBundle(){
		bundleLoader = new WWW(assetBundleObject.url);
		yield return bundleLoader;
		if (bundleLoader.error == null) {
			// The row is stored or updated with this path before the bytes are written to the same path.
			assetBundleObject.bundleLocalPath =  MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + assetBundleObject.id;
			// InsertOrReplace replaces a row with the same key instead of failing on it.
			MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.RunInTransaction (() => {
				MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.InsertOrReplace(assetBundleObject);
			});
			System.IO.File.WriteAllBytes (assetBundleObject.bundleLocalPath,bundleLoader.bytes);
			bundleLoader.Dispose ();
			bundleLoader = null;
			// From here on, GetAssetBundleImage loads the preview only from the local table.
			assetStatus = AssetStatuses.Updated;
		} else {
			bundleLoader.Dispose ();
			assetStatus = AssetStatuses.NeedUpdate;
		}
	}
	
	/// <summary>
	/// Forwards to LoadSceneFromBundle, so both entry points share its Updating check.
	/// </summary>
	public void DownloadBundle(){
		LoadSceneFromBundle ();
	}
	
	public void LoadSceneFromBundle(){
		// This keeps a second download from starting while one is running; only a successful
		// download sets the status to Updated, and a failed one sets NeedUpdate so it can be retried.
		if (assetStatus != AssetStatuses.Updating) {
			assetStatus = AssetStatuses.Updating;
			StartCoroutine (DownloadCurrentBundle ());
		}
		
	}

	/// <summary>
	/// Sets the name first, then starts the image load that fits the current assetStatus.
	/// </summary>
	public void UpdateBundleView(){
		NameLabelView.text = assetBundleObject.name;
		GetAssetBundleImage ();
	}

	public void ClearBundleTexture(){
		BundleTextureView.mainTexture = BundleClearTexture;
		localBundleTexture = null;
	}

	/// <summary>
	/// The query is deferred, so each ToArray call runs it again. For example, Updated with a
	/// stored row loads the local file, while Updated with no row shows nothing new.
	/// </summary>
	public void GetAssetBundleImage(){
		var rows = from q in MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Table<BLAssetBundleImage>()
			where q.id == assetBundleObject.bundleImage
				select q;
		if (assetStatus == AssetStatuses.Updated && rows.ToArray ().Length > 0) {
			BLAssetBundleImage localBundleImage = rows.ToArray ()[0];
			StartCoroutine (GetAssetBundleImageLocal(localBundleImage));
		}
		if (assetStatus == AssetStatuses.None || assetStatus == AssetStatuses.NeedUpdate) {
			Dictionary<string, string> imageParams = new Dictionary<string, string>();
			imageParams.Add ("id",assetBundleObject.bundleImage);
			// Asks the remote file service for files matching the image id; the JSON reply is read
			// through its meta.code and response.files entries.
			Hashtable returnTable = (Hashtable)NGUIJsonRuntime.jsonDecode(Communication.Files.Query (BLAssetBundlesManager.TitaniumApiKey, imageParams, null, 1, 10, Communication.Order.ORDER_DESC));
			// Any code other than 200 leaves the current texture as it is.
			if (Convert.ToInt16((returnTable["meta"] as Hashtable)["code"]) == 200) {
				ArrayList fileList = (returnTable["response"] as Hashtable)["files"] as ArrayList;
				if (fileList.Count > 0) {
					// The first file is encoded back to JSON so BLAssetBundleImage can parse it
					// with its own JSONDecode.
					string resultString = NGUIJsonRuntime.jsonEncode(fileList[0]);
					BLAssetBundleImage cloudBundleImage = new BLAssetBundleImage();
					cloudBundleImage.JSONDecode(resultString);
					if(rows.ToArray().Count() > 0){				
						BLAssetBundleImage localBundleImage = rows.ToArray()[0];
						// For example, local version 2 against cloud version 3 downloads again; an
						// empty localPath also does, but only while the network is reachable.
						if (localBundleImage.imageVersion < cloudBundleImage.imageVersion || (String.IsNullOrEmpty (localBundleImage.localPath) && Application.internetReachability != NetworkReachability.NotReachable)) {
							StartCoroutine (GetAssetBundleImageCloud (cloudBundleImage, true));
						} else {
							StartCoroutine (GetAssetBundleImageLocal (localBundleImage));
						}
					} else {
						// No local row yet, so the cloud load inserts a new row instead of
						// updating one.
						StartCoroutine (GetAssetBundleImageCloud (cloudBundleImage));
					}

				}
			}
		}
	}



	IEnumerator GetAssetBundleImageLocal(BLAssetBundleImage assetBundleImage){
		imageLoader = new WWW ("file://" + MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + assetBundleImage.localPath);
		yield return imageLoader;
		if (imageLoader.error == null) {
			CreateNewBundleImage();
			imageLoader.LoadImageIntoTexture (localBundleTexture);
			BundleTextureView.mainTexture = localBundleTexture;
			imageLoader.Dispose ();
		} else {
			Debug.LogError (imageLoader.error);
			imageLoader.Dispose ();
		}
	}


	/// <summary>
	/// The update flag chooses between Update and Insert for the image row.
	/// </summary>
	IEnumerator GetAssetBundleImageCloud(BLAssetBundleImage assetBundleImage, bool update = false){
		imageLoader = new WWW (assetBundleImage.url);
		yield return imageLoader;
		if (imageLoader.error == null) {
			CreateNewBundleImage();
			imageLoader.LoadImageIntoTexture (localBundleTexture);
			BundleTextureView.mainTexture = localBundleTexture;
			string localName = assetBundleImage.id;
			assetBundleImage.localPath = localName;
			// The file is written before the row is saved, so a stored row's localPath names a
			// file already written.
			System.IO.File.WriteAllBytes (MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + localName,imageLoader.bytes); 
			if (!update) {
				MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.RunInTransaction (() => {
					MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Insert (assetBundleImage);
				});
			} else {
				MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.RunInTransaction (() => {
					MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Update (assetBundleImage);
				});
			}
			imageLoader.Dispose ();
		} else {
			Debug.LogError (imageLoader.error);
			imageLoader.Dispose ();
		}
	}

	/// <summary>
	/// A fresh texture is made for each load, and the previous one is destroyed; LoadImageIntoTexture
	/// replaces the 4x4 size with the image's own.
	/// </summary>
	private void CreateNewBundleImage(){
		if (localBundleTexture != null) {
			Destroy (localBundleTexture);
		}
		// Android gets DXT1; every other platform gets PVRTC_RGB4.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			localBundleTexture = new Texture2D(4,4,TextureFormat.DXT1,false);
			break;
		case RuntimePlatform.IPhonePlayer:
			localBundleTexture = new Texture2D(4,4,TextureFormat.PVRTC_RGB4,false);
			break;
		default:
			localBundleTexture = new Texture2D(4,4,TextureFormat.PVRTC_RGB4,false);
			break;
		}
	}

	/// <summary>
	/// Shows the placeholder texture before any image has loaded.
	/// </summary>
	void Awake(){
		ClearBundleTexture ();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
