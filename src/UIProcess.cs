/// <summary>
/// Screens, raised on UIEvent.evtUICtrl; each screen shows on its own value and hides on the others.
/// </summary>
public enum UIProcess
{
	begin,
	pause,
	over,
	award,
	getAward,
	getExtraAward,
	getSkin,
	unLockSkin,
	ballSkin,
	bgSkin,
	setting,
	init
}
