/*
 * Drives the VIP purchase panel, a CanvasGroup that fades in or out, is recolored by the player's
 * skin and is wired to buy, restore, close and link buttons. Start subscribes to PlayerData's
 * reactive gameSkin and hasVip values so the panel follows them, and may open the panel at once.
 * While the panel is open for a non-VIP player at non-zero time scale, buyCtrlRotine loops a pulse
 * and a light sweep on the buy button. The canBuy flag keeps repeated taps from calling
 * PlayerData.Buy more than once per cooldown window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;
using UniRx;

public class VipUICtrl : MonoBehaviour {
	public Button openBtn;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened panel.
	/// </summary>
	public static VipUICtrl instance;
	public CanvasGroup canvasGroup;

	public Button pauseOpenBtn;
	public Button buyBtn;
	public Text buyText;
	public Button closeBtn;
	public Button restoreBtn;
	public Text buyFreeText;
	public Text buyByMoneyText;
	public Image bgImg;
	public Image titleImg;
	public Image leftImg;
	public Image rightImg;
	public Image diamondX2Img;
	public Image pointNoAdsImg;
	public Image pointSkinsImg;
	public Image pointDiamondX2Img;
	public Sprite closeBlue;
	public Sprite closeRed;
	public Sprite restoreBlue;
	public Sprite restoreRed;

	public Color bgBlue;
	public Color bgRed;
	public Sprite titleBlue;
	public Sprite titleRed;
	public Sprite leftBlue;
	public Sprite leftRed;
	public Sprite rightBlue;
	public Sprite rightRed;
	public Sprite diamondBlue;
	public Sprite diamondRed;
	public Sprite pointBlue;
	public Sprite pointRed;

	public RectTransform contentRect;

	public AnimationCurve buyBtnCurve;
	public Image lightImg;
	public Sprite[] lightSprite;

	public Button openURLBtn;
	public Button openURLBtn1;

	private float allTime = 1f;
	private WaitForSeconds waitTime = new WaitForSeconds (0.01f);
	/// <summary>
	/// Gate for PlayerData.Buy: each accepted tap clears it, and show or waitTimeRotine sets it
	/// again.
	/// </summary>
	private bool canBuy = false;
	void Awake () {
		instance = this;
	}
	// Use this for initialization
	void Start () {
		// Applies the current skin once, then again on every later change; AddTo ties the
		// subscription to this component's lifetime.
		init (PlayerData.Instance.gameSkin.Value);
		PlayerData.Instance.gameSkin.Subscribe (x => init (x)).AddTo(this);
		closeBtn.onClick.AddListener (() => {
			hide ();
			VibratorCtrl.instance.playSound ("点击");
		});

		// Each tap restarts the cooldown before canBuy is checked, so even an ignored tap pushes
		// the next allowed purchase two seconds further out. At time scale 0 no cooldown starts,
		// and canBuy stays false until show runs again.
		buyBtn.onClick.AddListener (() => {		
			StopCoroutine ("buyCtrlRotine");		
			if (Time.timeScale != 0f) {
				StopCoroutine ("waitTimeRotine");
				StartCoroutine ("waitTimeRotine");
			}
			if (canBuy) {
				canBuy = false;
				PlayerData.Instance.Buy ();
			}
			VibratorCtrl.instance.playSound ("点击");
		});
		restoreBtn.onClick.AddListener (() => {
			ZALNERIO.IAPCtrl.RestorePurchases ();
		});
		openBtn.onClick.AddListener (() => {
			ZALNERIO.GA_Ctrl.GA_EVENT ("HomeScreen", "VIPBtn", 1);
			VibratorCtrl.instance.playSound ("点击");
			show ();
		});
		pauseOpenBtn.onClick.AddListener (() => {
			ZALNERIO.GA_Ctrl.GA_EVENT ("PauseScreen", "VIPBtn", 1);
			VibratorCtrl.instance.playSound ("点击");
			show ();
		});
		openURLBtn.onClick.AddListener (() => {
			Application.OpenURL ("https://studio.example/common/dailypinball/privacy.html");
		});
		openURLBtn1.onClick.AddListener (() => {
			Application.OpenURL ("https://studio.example/common/dailypinball/terms.html");
		});

		PlayerData.Instance.hasVip.Subscribe (x => {			
			buyBtn.gameObject.SetActive (!x);
			buyText.gameObject.SetActive (!x);
		}).AddTo(this);
		Show ();
	}
	/// <summary>
	/// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the wait near two real
	/// seconds: at timeScale 0.5 it waits 1 scaled second, which takes 2 real seconds.
	/// </summary>
	IEnumerator waitTimeRotine () {
		yield return new WaitForSeconds (2 * Time.timeScale);
		canBuy = true;

	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy () {
		instance = null;
	}

	void buyBtnAnimation () {
		
		
	}

	/// <summary>
	/// Inspector command that forces the buy controls visible and restarts the pulse loop so it can
	/// be previewed.
	/// </summary>
	[ContextMenu ("play")]
	void test () {
		buyBtn.gameObject.SetActive (true);
		buyText.gameObject.SetActive (true);
		StopCoroutine ("buyCtrlRotine");
		StartCoroutine ("buyCtrlRotine");
	}
	/// <summary>
	/// Runs until stopped by name, alternating a scale pulse plus a 0.2 s pause with a light sweep
	/// plus a 0.3 s pause; both pauses are multiplied by timeScale.
	/// </summary>
	IEnumerator buyCtrlRotine () {
		bool istrue = false;
		yield return null;
		while (true) {
			istrue = !istrue;
			if (istrue) {
				yield return StartCoroutine ("buyBtnScaleRotine");
				yield return new WaitForSeconds (0.2f * Time.timeScale);
			} else {
				yield return StartCoroutine ("buyBtnLightRotine");
				yield return new WaitForSeconds (0.3f * Time.timeScale);
			}
			yield return null;
		}
	}
	/// <summary>
	/// Plays buyBtnCurve from 0 to allTime and doubles it, so a curve value of 0.5 gives scale 1;
	/// buyTime is clamped so the last frame evaluates exactly at allTime.
	/// </summary>
	IEnumerator buyBtnScaleRotine () {
		buyTime = 0f;
		yield return null;
		while (buyTime < allTime) {
			buyTime += Time.deltaTime;
			if (buyTime >= allTime) {
				buyTime = allTime;
			}
			buyBtn.transform.localScale = Vector3.one * this.buyBtnCurve.Evaluate (buyTime) * 2f;
			yield return null;
		}
	}
	/// <summary>
	/// Shows each light sprite for three frames, so four sprites last twelve frames, then hides the
	/// light image.
	/// </summary>
	IEnumerator buyBtnLightRotine () {
		lightImg.enabled = true;
		for (int i = 0; i < lightSprite.Length; i++) {
			lightImg.sprite = lightSprite [i];
			yield return null;
			yield return null;
			yield return null;
		}
		lightImg.enabled = false;
		yield return null;
	}
	float buyTime = 0f;
	/// <summary>
	/// Skin 1 applies the blue set and skin 2 the red set; any other value leaves the current
	/// sprites and colors unchanged.
	/// </summary>
	void init (int skin) {
		if (skin == 1) {
			closeBtn.GetComponent<Image> ().sprite = closeBlue;
			restoreBtn.GetComponent<Image> ().sprite = restoreBlue;
			bgImg.color = bgBlue;
			titleImg.sprite = titleBlue;
			leftImg.sprite = leftBlue;
			rightImg.sprite = rightBlue;
			diamondX2Img.sprite = diamondBlue;
			pointNoAdsImg.sprite = pointBlue;
			pointSkinsImg.sprite = pointBlue;
			pointDiamondX2Img.sprite = pointBlue;
		} else if (skin == 2) {
			closeBtn.GetComponent<Image> ().sprite = closeRed;
			restoreBtn.GetComponent<Image> ().sprite = restoreRed;
			bgImg.color = bgRed;
			titleImg.sprite = titleRed;
			leftImg.sprite = leftRed;
			rightImg.sprite = rightRed;
			diamondX2Img.sprite = diamondRed;
			pointNoAdsImg.sprite = pointRed;
			pointSkinsImg.sprite = pointRed;
			pointDiamondX2Img.sprite = pointRed;
		}
	}
	/// <summary>
	/// Opens the panel only when PlayerData.showVIPUI returns true; the open buttons call show
	/// directly and skip this check.
	/// </summary>
	public void Show () {
		if (PlayerData.Instance.showVIPUI ()) {
			show ();
		}
	}

	[ContextMenu ("show")]
	public void testShow () {
		show ();
	}
	[ContextMenu ("hide")]
	public void testHide () {
		hide ();
	}

	/// <summary>
	/// The height is set to 800 before the switch, so every language ends with 800; the rect is
	/// then placed at y -800.
	/// </summary>
	void initContent () {
		Vector2 size = contentRect.sizeDelta;
		size.y = 800f;

		switch (PlayerData.Instance.CurrentLanguage.Value) {
		case Language.CNSimple:
			size.y = 800f;
			break;
		case Language.CNTrad:
			size.y = 800f;
			break;
		case Language.English:
			size.y = 800f;
			break;
		case Language.Japanese:
			size.y = 800f;
			break;
		case Language.German:
			break;
		case Language.Swedish:
			break;
		case Language.Korean:
			size.y = 800f;
			break;
		case Language.Danish:
			break;
		case Language.Thai:
			break;
		case Language.Arabic:
			break;
		case Language.Portuguese:
			break;
		case Language.French:
			break;		
		case Language.Russian:
			break;
		default:
			break;
		}

		contentRect.sizeDelta = size;
		contentRect.anchoredPosition = new Vector2 (0f, -800f);
	}

	/// <summary>
	/// Re-arms canBuy on every open. At time scale 0 a DOTween fade, which runs on scaled time by
	/// default, would not advance, so alpha is set directly and the light image is hidden instead
	/// of starting the pulse.
	/// </summary>
	void show () {
		PlayerData.Instance.isVIP ();
		initContent ();
		buyBtn.gameObject.SetActive (!PlayerData.Instance.hasVip.Value);
		buyText.gameObject.SetActive (!PlayerData.Instance.hasVip.Value);
		if (!PlayerData.Instance.hasVip.Value) {
			buyByMoneyText.GetComponent<TextCtrl> ().setText (TextConfig.TextIndex.VIP_499, Purchaser.getPriceString ());
		}

		canBuy = true;
		if (Time.timeScale != 0f) {
			if (!PlayerData.Instance.hasVip.Value) {
				StopCoroutine ("buyCtrlRotine");
				StartCoroutine ("buyCtrlRotine");
			}
			canvasGroup.DOFade (1f, 0.5f);
		} else {
			lightImg.enabled = false;
			canvasGroup.alpha = 1f;
		}

		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}
	/// <summary>
	/// When paused this only sets alpha to 0; in both cases input is blocked at once, even while a
	/// fade is still running.
	/// </summary>
	void hide () {
		if (Time.timeScale != 0f) {
			StopCoroutine ("buyCtrlRotine");
			canvasGroup.DOFade (0f, 0.5f);
		} else {
			canvasGroup.alpha = 0f;
		}
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}
}
