/// <summary>
/// Local axis that a door or a gesture rotation turns about.
/// </summary>
public enum RotationAxises
{
	X,
	Y,
	Z
}
