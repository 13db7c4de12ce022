/*
 * Tests of the asset-bundle card and scene loader against the fake cloud service from CloudTest:
 * files placed in Folder are served, and Service.Requests records each request. Card builds an
 * inactive controller with its views, a clear texture and a bundle record, then activates it.
 * Tests then call the controller, run frames so the downloads finish, and check the view, the
 * cached file, the database row and the number of requests served. Each test gets a fresh
 * temporary persistent data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AssetBundleTests : CloudTest
{
	/// <summary>
	/// A file record the service answers with; imageVersion is changed later in a test to make the
	/// server's image newer than the cached one.
	/// </summary>
	readonly Dictionary<string, string> image = new Dictionary<string, string> {
		{ "id", "img1" }, { "name", "card" }, { "url", "https://api.cloud.appcelerator.com/card.png" }, { "imageVersion", "1" } };

	public AssetBundleTests()
	{
		// A new temporary folder per test, so the next test starts with no files in the persistent
		// data path.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
	}

	/// <summary>
	/// The header of a PNG of that size: all that the engine stand-in reads of it.
	/// </summary>
	void ServePng(int width, int height)
	{
		// The (byte) casts keep only the low byte, so a size above 255 would wrap.
		File.WriteAllBytes(Path.Combine(Folder, "card.png"), new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)width, 0, 0, 0, (byte)height });
	}

	int Served(string path)
	{
		// Requests are matched by path prefix, so the count shows how many times a file or query
		// was actually fetched.
		return Service.Requests.Count(r => r.Path.StartsWith(path));
	}

	static BLAssetBundleController Card()
	{
		GameObject card = new GameObject("card");
		card.SetActive(false);
		BLAssetBundleController controller = card.AddComponent<BLAssetBundleController>();
		controller.BundleTextureView = card.AddComponent<UITexture>();
		controller.NameLabelView = card.AddComponent<UILabel>();
		// This texture is what the view shows before an image loads and after ClearBundleTexture.
		controller.BundleClearTexture = (Texture)Resources.Load("Textures/Clear", typeof(Texture2D));
		controller.assetBundleObject = new BLAssetBundleObject { id = "b1", name = "Door", bundleImage = "img1", url = "https://api.cloud.appcelerator.com/door.bundle" };
		card.SetActive(true);
		return controller;
	}

	static BLAssetBundleImage CachedRow()
	{
		// Single fails the test unless exactly one cached image row exists, so a duplicate row
		// would fail too.
		return MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Table<BLAssetBundleImage>().Single();
	}

	[Fact]
	public void TheCardCachesItsImageAndFetchesItAgainOnlyWhenNewer()
	{
		Service.Add("files", image);
		ServePng(2, 3);
		BLAssetBundleController card = Card();
		Assert.Same(card.BundleClearTexture, card.BundleTextureView.mainTexture);

		card.UpdateBundleView();
		Frames.Play();
		Texture texture = card.BundleTextureView.mainTexture;
		// The row keeps the file name img1 as localPath and the version 1 as a number.
		Assert.Equal(new object[] { "Door", 2, 3, "img1", 1 }, new object[] { card.NameLabelView.text, texture.width, texture.height, CachedRow().localPath, CachedRow().imageVersion });
		Assert.True(File.Exists(MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + "img1"));

		// New image bytes on the server with the same version must not be fetched: the count stays
		// 1 and the width stays 2.
		ServePng(4, 5);
		card.UpdateBundleView();
		Frames.Play();
		Assert.Equal(new object[] { 1, 2 }, new object[] { Served("/card.png"), card.BundleTextureView.mainTexture.width });

		// Raising the version to 2 makes the next update download again, so the count becomes 2
		// and the width 4.
		image["imageVersion"] = "2";
		card.UpdateBundleView();
		Frames.Play();
		Assert.Equal(new object[] { 2, 4, 2 }, new object[] { Served("/card.png"), card.BundleTextureView.mainTexture.width, CachedRow().imageVersion });

		// A card already marked Updated must not query the service's files at all.
		card.assetStatus = AssetStatuses.Updated;
		int queries = Served("/v1/files/query");
		card.UpdateBundleView();
		Frames.Play();
		Assert.Equal(new object[] { queries, 4 }, new object[] { Served("/v1/files/query"), card.BundleTextureView.mainTexture.width });

		card.ClearBundleTexture();
		Assert.Same(card.BundleClearTexture, card.BundleTextureView.mainTexture);
	}

	[Fact]
	public void TheBundleDownloadsOnceIntoItsFileAndRowAndAFailedDownloadCanBeRetried()
	{
		BLAssetBundleController card = Card();
		card.LoadSceneFromBundle();
		Frames.Play();
		// No bundle file is served yet, so the first attempt ends in NeedUpdate.
		Assert.Equal(AssetStatuses.NeedUpdate, card.assetStatus);

		File.WriteAllText(Path.Combine(Folder, "door.bundle"), "bundle bytes");
		card.LoadSceneFromBundle();
		// Of the two calls before the frame, only one downloads: the count of 2 later is the
		// failed attempt plus one.
		card.LoadSceneFromBundle();
		Assert.Equal(AssetStatuses.Updating, card.assetStatus);
		Frames.Play();
		string path = MonoSingleton<BLAssetBundlesManager>.Instance.ApplicationResourcesPath + "b1";
		Assert.Equal(new object[] { AssetStatuses.Updated, 2, "bundle bytes", path }, new object[] { card.assetStatus, Served("/door.bundle"), File.ReadAllText(path),
			MonoSingleton<BLAssetBundlesManager>.Instance.SQLLiteConnection.Table<BLAssetBundleObject>().Single().bundleLocalPath });

		// DownloadBundle fetches again even though the bundle is already Updated.
		card.DownloadBundle();
		Assert.Equal(AssetStatuses.Updating, card.assetStatus);
		Frames.Play();
		Assert.Equal(new object[] { AssetStatuses.Updated, 3 }, new object[] { card.assetStatus, Served("/door.bundle") });
	}

	[Fact]
	public void TheSceneLoaderDownloadsItsBundleThenOpensTheLevel()
	{
		Directory.CreateDirectory(Path.Combine(Folder, "bundles"));
		// The loader is expected to fetch this exact path under bundles.
		File.WriteAllText(Path.Combine(Folder, "bundles", "DodgeBundle_ios.unity3d"), "bundle");
		new GameObject("loader", typeof(BLTestSceneLoader));
		Frames.Play(3);
		Assert.Equal("DodgeBundle", Application.loadedLevelName);
		Assert.Equal(1, Served("/bundles/DodgeBundle_ios.unity3d"));
	}

	[Fact]
	public void TheSceneLoaderStopsOnADownloadError()
	{
		new GameObject("loader", typeof(BLTestSceneLoader));
		// Nothing is served, so the 404 is expected to surface as an exception from the frames.
		Assert.Contains("404", Assert.Throws<Exception>(() => Frames.Play(2)).Message);
	}

	[Fact]
	public void UtilsOpenTheirLinkAndLoadTheMainMenu()
	{
		BLStuffUtils utils = new GameObject("utils", typeof(BLStuffUtils)).GetComponent<BLStuffUtils>();
		utils.URL = "https://example.com/door";
		utils.MainMenuName = "MainMenu";
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured because OpenURL is expected to write its link there.
		Console.SetOut(output);
		utils.OpenURL();
		Console.SetOut(console);
		Assert.Contains("https://example.com/door", output.ToString());

		utils.LoadMainMenu();
		Frames.Play();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
