/// <summary>
/// What a rewarded video pays for; none is the VIP path that needs no video.
/// </summary>
public enum RewardType
{
	none,
	revive,
	addCoin
}
