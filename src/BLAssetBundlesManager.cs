using UnityEngine;
using SQLite;

/// <summary>
/// Holds the cloud key, the folder of the downloaded bundles and images, and their database.
/// </summary>
public class BLAssetBundlesManager : MonoSingleton<BLAssetBundlesManager>
{
	/// <summary>
	/// Cloud application key, set by the app at its start.
	/// </summary>
	public static string TitaniumApiKey = string.Empty;

	public string ApplicationResourcesPath { get; private set; }

	public SQLiteConnection SQLLiteConnection { get; private set; }

	public override void Init()
	{
		ApplicationResourcesPath = Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar;
		SQLLiteConnection = new SQLiteConnection(ApplicationResourcesPath + "bundles.db");
		SQLLiteConnection.CreateTable<BLAssetBundleObject>();
		SQLLiteConnection.CreateTable<BLAssetBundleImage>();
	}
}
