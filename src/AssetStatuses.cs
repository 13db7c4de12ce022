/// <summary>
/// Where an asset bundle stands against its copy in the cloud.
/// </summary>
public enum AssetStatuses
{
	None,
	NeedUpdate,
	Updating,
	Updated
}
