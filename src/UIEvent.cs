/*
 * A single static UnityEvent that the UI screens use to broadcast UIProcess changes.
 */
using UnityEngine.Events;

public class UIEvent
{
	public class UICtrlEvent : UnityEvent<UIProcess>
	{
	}

	public static UICtrlEvent evtUICtrl = new UICtrlEvent();
}
