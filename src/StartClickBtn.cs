/*
 * Pressing starts play once per shot: while BallProjector.canShoot is set, it logs the press,
 * raises play, logs the first entry once, then clears canShoot.
 */
using ZALNERIO;
using UnityEngine;
using UnityEngine.EventSystems;

public class StartClickBtn : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		if (BallProjector.canShoot)
		{
			GA_Ctrl.GA_EVENT("HomeScreen", "StartBtn", 1);
			GameEvent.evtGameCtrl.Invoke(GameProcess.play);
			if (PlayerData.getFirstInGame())
			{
				GA_Ctrl.GA_EVENT("EnterGame", 1, 1);
				PlayerData.setFirstInGame();
			}
			BallProjector.canShoot = false;
		}
	}
}
