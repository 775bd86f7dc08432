using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Static game event bus, in UIEvent's style. Listeners have to be removed on destroy, because the
/// events outlive scenes.
/// </summary>
public class GameEvent
{
	public class GameCtrlEvent : UnityEvent<GameProcess>
	{
	}

	public class BoolEvent : UnityEvent<bool>
	{
	}

	public class DeadAniEvent : UnityEvent<bool, Vector3>
	{
	}

	public static GameCtrlEvent evtGameCtrl = new GameCtrlEvent();

	public static BoolEvent goUp = new BoolEvent();

	public static BoolEvent speedUp = new BoolEvent();

	public static BoolEvent canDie = new BoolEvent();

	/// <summary>
	/// The danger line: shown or hidden, and where.
	/// </summary>
	public static DeadAniEvent deadAni = new DeadAniEvent();
}
