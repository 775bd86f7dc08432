/// <summary>
/// Reward window of a broken box: big plays a rewarded video, small pays at once.
/// </summary>
public enum BoxType
{
	none,
	big,
	small
}
