/*
 * Runs the skin gift panel: a getSkin event fades it in and loops a gift shake. Buying takes the
 * price in diamonds, hides both buttons and plays one shake, then a grow and fade; when that ends
 * it sends unLockSkin and restores the gift and buttons.
 */
using DG.Tweening; 
using UnityEngine; 
using UnityEngine.UI; 
using UniRx; 
using UnityEngine.Events; 


public class GetSkinUI : MonoBehaviour 
{ 

	public CanvasGroup canvasGroup;
	public Image gift;
	public Button buyBtn, returnBtn;
	public Text priceText;
	private int price;
	private Tween aniGift;
	void Start()
	{
		// Read once in Start; a non-integer price throws when parsed.
		price = int.Parse(MyinfoData.getPriceConfigure().price);
		buyBtn.onClick.AddListener(() => { VibratorCtrl.instance.playSound("点击");
			// Too few diamonds, or every skin already owned: the click only plays the sound.
			if (PlayerData.Instance.diamond.Value >= price && PlayerData.getNotHasBallSkin().Count > 0)
			{
				PlayerData.addDiamond(-price);
				buyBtn.gameObject.SetActive(false);
				returnBtn.gameObject.SetActive(false);
				aniGift.Pause();
				// Punch of 8 degrees on each axis over 2 seconds, with vibrato 10 and elasticity
				// 1.
				gift.rectTransform.DOPunchRotation(Vector3.one * 8, 2, 10, 1f).OnComplete(() =>
				{
					gift.rectTransform.DOScale(2, 0.5f);
					// The gift and buttons are put back after unLockSkin, so the next opening
					// starts full size and opaque.
					gift.DOFade(0, 0.5f).OnComplete(() => { UIEvent.evtUICtrl.Invoke(UIProcess.unLockSkin); gift.rectTransform.localScale = Vector3.one; gift.color = Color.white; buyBtn.gameObject.SetActive(true); returnBtn.gameObject.SetActive(true); });
				});
			}
		});
		returnBtn.onClick.AddListener(() => { VibratorCtrl.instance.playSound("点击"); UIEvent.evtUICtrl.Invoke(UIProcess.award); });
		UIEvent.evtUICtrl.AddListener(UIType);
	}

	void OnDestroy()
	{
		UIEvent.evtUICtrl.RemoveListener(UIType);
	}

	void Update()
	{

	}
	private void UIType(UIProcess type)
	{
		if(type == UIProcess.getSkin)
		{
			canvasGroup.DOFade(1, 0.5f);
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
			// The last opening's loop is killed before a new one is made, so only one turns the gift.
			aniGift.Kill();
			aniGift = gift.rectTransform.DOPunchRotation(Vector3.one * 8, 2, 10, 1f).SetLoops(-1, LoopType.Restart);
			aniGift.Play();
            ZALNERIO.GA_Ctrl.GA_EVENT("SettlementScreen", "GiftWatchVideo", GameUI.Instance.score.Value);
        }
        else if (type != UIProcess.getSkin)
		{
			canvasGroup.DOFade(0, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}
	}
}
