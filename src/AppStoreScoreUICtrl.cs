using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rate prompt: yes opens the store page and stops the prompt for good, no closes it.
/// </summary>
public class AppStoreScoreUICtrl : MonoBehaviour
{
	static AppStoreScoreUICtrl instance;

	public CanvasGroup canvasGroup;
	public Button yesBtn;
	public Button noBtn;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		yesBtn.onClick.AddListener(() =>
		{
			VibratorCtrl.instance.playSound("点击");
			AdMgr.Instance.setHighOpinion(PlayerData.GetTurboScore());
			PlayerData.setAleadyScore(true);
			hide();
		});
		noBtn.onClick.AddListener(() =>
		{
			VibratorCtrl.instance.playSound("点击");
			hide();
		});
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static void Show()
	{
		instance.canvasGroup.DOFade(1f, 0.5f);
		instance.canvasGroup.blocksRaycasts = true;
		instance.canvasGroup.interactable = true;
	}

	void hide()
	{
		canvasGroup.DOFade(0f, 0.5f);
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
	}
}
