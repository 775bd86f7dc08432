/*
 * Shows a skin gift. On the unLockSkin UI event it picks a random skin the player does not own,
 * marks it owned and shows its sprite with a looping glow fade and ring rotation; both buttons
 * then raise award. Any other UI event hides the panel and kills the loops. vipShow instead cycles
 * through a given list of skins with the buttons hidden, showing each for 1.3 s and then hiding it
 * for 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockSkinUI : MonoBehaviour
{
	public static UnlockSkinUI instance;

	public CanvasGroup canvasGroup;

	public Image light_Around;

	public Image light_Circle;

	public Image skinGift;

	public Button returnBtn;

	public Button chooseBtn;

	/// <summary>
	/// Looping tweens that are killed before a new pair starts, so repeated shows do not stack
	/// them.
	/// </summary>
	public Tweener dot1;

	public Tweener dot2;

	private int skinIndex;

	private List<int> notOwnedSkins;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		returnBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			// skinIndex has already been marked as owned when the screen opened; it is marked again here.
			PlayerData.SetHasBallSkin(skinIndex);
			UIEvent.evtUICtrl.Invoke(UIProcess.award);
		});
		chooseBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			// Choose also makes the gift the current ball skin.
			PlayerData.SetCurBallSkin(skinIndex);
			PlayerData.SetHasBallSkin(skinIndex);
			UIEvent.evtUICtrl.Invoke(UIProcess.award);
		});
		UIEvent.evtUICtrl.AddListener(UIType);
	}

	private void OnDestroy()
	{
		UIEvent.evtUICtrl.RemoveListener(UIType);
		instance = null;
	}

	private void Update()
	{
	}

	private void AniAction()
	{
		// A loop count of -1 repeats forever: the glow moves its alpha toward 0.3 and back over
		// one second each way, and the ring adds 360 degrees every 10 s at a linear ease.
		dot1 = light_Around.DOFade(0.3f, 1f).SetLoops(-1, LoopType.Yoyo);
		dot2 = light_Circle.transform.DORotate(new Vector3(0f, 0f, 360f), 10f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
	}

	private void UIType(UIProcess type)
	{
		if (type == UIProcess.unLockSkin)
		{
			returnBtn.gameObject.SetActive(true);
			chooseBtn.gameObject.SetActive(true);
			notOwnedSkins = PlayerData.getNotHasBallSkin();
			// The gift panel sells only while a skin is left, so the list is not empty. Values
			// 0..999 modulo Count give a small bias when 1000 is not a multiple of Count.
			skinIndex = notOwnedSkins[Random.Range(0, 1000) % notOwnedSkins.Count];
			skinGift.sprite = PlayerData.Instance.ballSkinList[skinIndex];
			PlayerData.SetHasBallSkin(skinIndex);
			VibratorCtrl.instance.playSound("奖励");
			show();
		}
		else if (type != UIProcess.unLockSkin)
		{
			hide();
		}
	}

	private void show()
	{
		if (dot1 != null && dot1.IsActive())
		{
			dot1.Kill();
		}
		if (dot2 != null && dot2.IsActive())
		{
			dot2.Kill();
		}
		AniAction();
		canvasGroup.DOFade(1f, 0.5f * Time.timeScale);
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;
	}

	private void hide()
	{
		canvasGroup.DOFade(0f, 0.5f * Time.timeScale);
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		if (dot1 != null && dot1.IsActive())
		{
			dot1.Kill();
		}
		if (dot2 != null && dot2.IsActive())
		{
			dot2.Kill();
		}
	}

	private IEnumerator waitRotine(List<int> skins)
	{
		// An empty list ends the coroutine at once, leaving the buttons as they were.
		if (skins.Count <= 0)
		{
			yield break;
		}
		returnBtn.gameObject.SetActive(false);
		chooseBtn.gameObject.SetActive(false);
		foreach (int skin in skins)
		{
			skinGift.sprite = PlayerData.Instance.ballSkinList[skin];
			yield return null;
			show();
			yield return new WaitForSeconds(1.3f * Time.timeScale);
			hide();
			yield return new WaitForSeconds(0.5f * Time.timeScale);
		}
	}

	public void vipShow(List<int> list)
	{
		// Stopping by name first means a new list replaces one that is still cycling, instead of
		// running alongside it.
		StopCoroutine("waitRotine");
		StartCoroutine("waitRotine", list);
	}
}
