/*
 * Runs the settings panel. Its buttons toggle music and vibration, swap between skins 1 and 2,
 * reset the language or return home, and most of them bump a PlayerData counter first. The panel
 * listens on the shared UI event and is shown only for the setting process, fading out for every
 * other one. When it is shown, it refreshes its icons from the stored triggers. Backgrounds follow
 * the reactive skin value through a subscription bound to this object.
 */
using System;
using DG.Tweening;
using ZALNERIO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public Button closeMusicBtn;

	public Button closeVibratorBtn;

	public Button returnBtn;

	public Button resetLanguageBtn;

	public Button resetNoADsBtn;

	public Button changeModel;

	public Image changeIcon;

	public Image languagebg;

	public Image resetLanguagebg;

	public Image musicIcon;

	public Image vibratorIcon;

	public Sprite mode1;

	public Sprite mode2;

	public Sprite musicOpen;

	public Sprite musicClose;

	public Sprite vibratorOpen;

	public Sprite vibratorClose;

	public Sprite reset1Bg;

	public Sprite reset2Bg;

	public Sprite mode1Bg;

	public Sprite mode2Bg;

	public Sprite return1Bg;

	public Sprite return2Bg;

	public TextCtrl textctrl;

	private void Start()
	{
		resetNoADsBtn.gameObject.SetActive(false);
		resetNoADsBtn.onClick.AddListener(delegate
		{
			PlayerData.Instance.setresetNoADSCount(1);
			// A stored no-ads flag is applied and text 26 is flashed; without one, only text 27 is
			// flashed.
			if (SomeClass.AdsData())
			{
				PlayerData.setNoAds(true);
				textctrl.setNoAds(26);
			}
			else
			{
				textctrl.setNoAds(27);
			}
		});
		resetLanguageBtn.onClick.AddListener(delegate
		{
			PlayerData.resetLanguage();
		});
		closeVibratorBtn.onClick.AddListener(delegate
		{
			PlayerData.Instance.setvibratorCount(1);
			// The icon and the stored trigger flip together, so on becomes off with the closed
			// icon and the reverse; setVibrator runs after the new value is stored.
			if (PlayerData.Instance.vibratorTrigger.Value)
			{
				vibratorIcon.sprite = vibratorClose;
				PlayerData.setVibratorTrigger(false);
			}
			else
			{
				vibratorIcon.sprite = vibratorOpen;
				PlayerData.setVibratorTrigger(true);
			}
			VibratorCtrl.instance.playSound("点击");
			VibratorCtrl.instance.setVibrator();
		});
		closeMusicBtn.onClick.AddListener(delegate
		{
			PlayerData.Instance.setMusicCount(1);
			// The event value is the music counter after this press's increment.
			GA_Ctrl.GA_EVENT("HomeScreen", "SetBtn", PlayerData.Instance.getMusicCount());
			if (PlayerData.Instance.musicTrigger.Value)
			{
				musicIcon.sprite = musicClose;
				PlayerData.setMusicTrigger(false);
			}
			else
			{
				musicIcon.sprite = musicOpen;
				PlayerData.setMusicTrigger(true);
			}
			VibratorCtrl.instance.playSound("点击");
		});
		returnBtn.onClick.AddListener(delegate
		{
			VibratorCtrl.instance.playSound("点击");
			UIEvent.evtUICtrl.Invoke(UIProcess.begin);
		});
		changeModel.onClick.AddListener(delegate
		{
			PlayerData.Instance.setskinCount(1);
			VibratorCtrl.instance.playSound("点击");
			// The skin toggles between 1 and 2; any other value is left unchanged.
			if (PlayerData.Instance.gameSkin.Value == 1)
			{
				PlayerData.setGameSkin(2);
			}
			else if (PlayerData.Instance.gameSkin.Value == 2)
			{
				PlayerData.setGameSkin(1);
			}
		});
		initBtn();
		// Subscribing to the reactive skin value calls init(int) right away with the current
		// value, and again on each change.
		init();
		UIEvent.evtUICtrl.AddListener(UIType);
	}

	private void OnDestroy()
	{
		UIEvent.evtUICtrl.RemoveListener(UIType);
	}

	private void Update()
	{
	}

	private void UIType(UIProcess type)
	{
		// Every process other than setting fades the panel out, including processes unrelated to
		// settings.
		if (type == UIProcess.setting)
		{
			init(true);
			canvasGroup.DOFade(1f, 0.5f);
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
		}
		else if (type != UIProcess.setting)
		{
			canvasGroup.DOFade(0f, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}
	}

	private void initBtn()
	{
	}

	/// <summary>
	/// Does nothing when show is false; when it is true, it syncs both icons to the stored triggers
	/// and reapplies the skin backgrounds.
	/// </summary>
	private void init(bool show)
	{
		if (show)
		{
			if (PlayerData.Instance.musicTrigger.Value)
			{
				musicIcon.sprite = musicOpen;
			}
			else
			{
				musicIcon.sprite = musicClose;
			}
			if (PlayerData.Instance.vibratorTrigger.Value)
			{
				vibratorIcon.sprite = vibratorOpen;
			}
			else
			{
				vibratorIcon.sprite = vibratorClose;
			}
			init(PlayerData.Instance.gameSkin.Value);
		}
	}

	private void init()
	{
		PlayerData.Instance.gameSkin.Subscribe(delegate(int x)
		{
			init(x);
		}).AddTo(this);
	}

	/// <summary>
	/// Only skins 1 and 2 are mapped; other values leave the sprites as they are.
	/// </summary>
	private void init(int x)
	{
		switch (x)
		{
		case 1:
			closeMusicBtn.GetComponent<Image>().sprite = mode1Bg;
			closeVibratorBtn.GetComponent<Image>().sprite = mode1Bg;
			changeModel.GetComponent<Image>().sprite = mode1Bg;
			changeIcon.sprite = mode1;
			languagebg.sprite = mode1Bg;
			resetLanguagebg.sprite = reset1Bg;
			resetNoADsBtn.GetComponent<Image>().sprite = mode1Bg;
			break;
		case 2:
			closeMusicBtn.GetComponent<Image>().sprite = mode2Bg;
			closeVibratorBtn.GetComponent<Image>().sprite = mode2Bg;
			changeModel.GetComponent<Image>().sprite = mode2Bg;
			changeIcon.sprite = mode2;
			languagebg.sprite = mode2Bg;
			resetLanguagebg.sprite = reset2Bg;
			resetNoADsBtn.GetComponent<Image>().sprite = mode2Bg;
			break;
		}
	}
}
