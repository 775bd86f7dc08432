/// <summary>
/// How a box reward ended: complete pays it, noThanks declines it.
/// </summary>
public enum BoxTask
{
	complete,
	noThanks
}
