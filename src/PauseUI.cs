/*
 * Drives the pause overlay. On the pause UI event it requests an interstitial, shows the score,
 * freezes time and makes the canvas visible and clickable. The continue button raises the go game
 * event, which fades the overlay out again. Button and mark sprites follow the reactive skin, VIP
 * and no-ads values, with subscriptions bound to this object's lifetime. The no-ads button either
 * restores a stored purchase or starts a store purchase, whose callback records the result. The
 * static ingame flag is set on play and cleared on over or init, and it decides whether regaining
 * app focus requests another interstitial.
 */
using System.Collections;
using DG.Tweening;
using ZALNERIO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class PauseUI : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public Button goonBtn;

	public Button goHomeBtn;

	public Button noADsBtn;

	public Button rankBtn;

	public Image goOnImg;

	public Image goHomeImg;

	public Image mark;

	public Image rankImg;

	public Image vipImg;

	public Image adsMark;

	public Sprite goonBlueSprite;

	public Sprite goonRedSprite;

	public Sprite goHomeBlueSprite;

	public Sprite goHomeRedSprite;

	public Sprite rankBlueSprite;

	public Sprite rankRedSprite;

	public Sprite adsBlueSprite;

	public Sprite adsRedSprite;

	public Sprite vipBlueSprite;

	public Sprite vipRedSprite;

	public Text currentText;

	private GoogleMobileAdsScript Gds;

	/// <summary>
	/// Counts presses of the continue button; from the first press on, each pause also starts the
	/// Wait coroutine.
	/// </summary>
	private int continueTimes;

	private int typAds_P;

	public TextCtrl textctrl;

	public static bool ingame;

	private bool comeBackToGame;

	/// <summary>
	/// Static flag read when focus returns; while it is true, comeBackToGame is not set.
	/// </summary>
	public static bool invideo;

	private void Start()
	{
		UIEvent.evtUICtrl.AddListener(UIType);
		GameEvent.evtGameCtrl.AddListener(GameType);
		goonBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			GA_Ctrl.GA_EVENT("PauseScreen", "ReturnBtn", 1);
			continueTimes++;
			GameEvent.evtGameCtrl.Invoke(GameProcess.go);
		});
		goHomeBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			// Home works only while Block.dieBoxList is empty; otherwise the press just plays the
			// sound.
			if (Block.dieBoxList.Count <= 0)
			{
				// The game is reset to init before the UI switches to begin.
				GameEvent.evtGameCtrl.Invoke(GameProcess.init);
				UIEvent.evtUICtrl.Invoke(UIProcess.begin);
				GA_Ctrl.GA_EVENT("PauseScreen", "HomeBtn", GameUI.Instance.score.Value);
			}
		});
		init();
	}

	private void init()
	{
		initImage(PlayerData.Instance.gameSkin.Value);
		mark.enabled = !PlayerData.Instance.hasVip.Value;
		PlayerData.Instance.gameSkin.Subscribe(delegate(int x)
		{
			initImage(x);
		}).AddTo(this);
		noADsBtn.gameObject.SetActive(!PlayerData.Instance.noAds.Value);
		adsMark.enabled = !PlayerData.Instance.noAds.Value;
		PlayerData.Instance.noAds.Subscribe(delegate(bool x)
		{
			noADsBtn.gameObject.SetActive(!x);
			adsMark.enabled = !PlayerData.Instance.noAds.Value;
		}).AddTo(this);
		PlayerData.Instance.hasVip.Subscribe(delegate(bool x)
		{
			mark.enabled = !x;
		}).AddTo(this);
		rankBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			GA_Ctrl.GA_EVENT("PauseScreen", "RankBtn", 1);
			Leaderboard.instance.showLeaderboard();
		});
		noADsBtn.onClick.AddListener(delegate
		{
			// When SomeClass.AdsData is true, no purchase is made: no-ads is set, text 26 is
			// flashed and the flag is persisted in PlayerPrefs.
			if (!SomeClass.AdsData())
			{
				IAPCtrl.BuyProduct("1001", onResult_ads);
			}
			else
			{
				PlayerData.setNoAds(true);
				textctrl.setNoAds(26);
				PlayerPrefs.SetInt("Hw_NoAds", 1);
			}
		});
	}

	private void onResult_ads(bool result)
	{
		if (result)
		{
			GA_Ctrl.GA_EVENT("HomeScreen", "NOADPay", "success");
			SomeClass.SaveAdsData();
			PlayerPrefs.SetInt("Hw_NoAds", 1);
		}
		else
		{
			GA_Ctrl.GA_EVENT("HomeScreen", "NOADPay", "failed");
		}
		// setNoAds receives the result either way, so a failed purchase sets no-ads to false.
		PlayerData.setNoAds(result);
	}

	private void initImage(int x)
	{
		// Only skin values 1 and 2 change sprites; any other value leaves the current ones in
		// place.
		switch (x)
		{
		case 1:
			rankImg.sprite = rankBlueSprite;
			vipImg.sprite = vipBlueSprite;
			noADsBtn.GetComponent<Image>().sprite = adsBlueSprite;
			goHomeImg.sprite = goHomeBlueSprite;
			goOnImg.sprite = goonBlueSprite;
			break;
		case 2:
			rankImg.sprite = rankRedSprite;
			vipImg.sprite = vipRedSprite;
			noADsBtn.GetComponent<Image>().sprite = adsRedSprite;
			goHomeImg.sprite = goHomeRedSprite;
			goOnImg.sprite = goonRedSprite;
			break;
		}
	}

	private void OnDestroy()
	{
		UIEvent.evtUICtrl.RemoveListener(UIType);
		GameEvent.evtGameCtrl.RemoveListener(GameType);
	}

	private void Update()
	{
	}

	private void GameType(GameProcess type)
	{
		switch (type)
		{
		case GameProcess.init:
			// Both init and go fade the overlay out over 0.5 s and stop it from taking input.
			canvasGroup.DOFade(0f, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
			break;
		case GameProcess.play:
			ingame = true;
			break;
		case GameProcess.go:
			canvasGroup.DOFade(0f, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
			break;
		}
	}

	private IEnumerator Wait()
	{
		typAds_P = 2;
		yield return new WaitForSeconds(10f * Time.timeScale);
		typAds_P = 1;
	}

	private void UIType(UIProcess type)
	{
		switch (type)
		{
		case UIProcess.pause:
			GA.interAD("PauseScreen", "PauseWatch");
			if (comeBackToGame)
			{
				comeBackToGame = false;
			}
			currentText.text = GameUI.Instance.score.Value.ToString();
			// Alpha is set directly here, since with timeScale at 0 a default scaled-time tween
			// would not advance.
			Time.timeScale = 0f;
			canvasGroup.alpha = 1f;
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
			// Stopping by name before starting keeps at most one Wait running across repeated
			// pauses.
			StopCoroutine("Wait");
			if (continueTimes >= 1)
			{
				StartCoroutine("Wait");
			}
			break;
		case UIProcess.over:
			ingame = false;
			break;
		case UIProcess.init:
			ingame = false;
			break;
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (ingame)
			{
				GA.interAD("PauseScreen", "ReturnWatch");
			}
			// comeBackToGame is set only while in game, outside a box animation and outside a
			// video; the next pause clears it.
			if (ingame && !GenerateBall.inBoxAnimation && !invideo)
			{
				comeBackToGame = true;
			}
		}
	}
}
