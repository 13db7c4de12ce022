namespace Communication
{
	/// <summary>
	/// Device types of the push notification calls; the member's name is the value sent.
	/// </summary>
	public enum OS
	{
		ios,
		android
	}
}
