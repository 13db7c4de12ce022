/// <summary>
/// State of a switchable action: a door, a panel, the lens flares, an overlay camera or a tracker.
/// Busy is never the default, so a component starting from it can still be switched.
/// </summary>
public enum ActionStates
{
	Off,
	On,
	Busy
}
