/*
 * Shows the reward panel: each getAward event rolls a diamond amount between the configured min
 * and max, credits it, logs an analytics event and fades the panel in. The extra button grants one
 * more roll per day, directly for VIP players, otherwise through a rewarded ad, or through the
 * network prompt when no ad is loaded. Success records today's day; failure clears the text and
 * sends the award event, which fades this panel out like any other event.
 */
using DG.Tweening; 
using UnityEngine; 
using UnityEngine.UI; 
using UniRx; 
using UnityEngine.Events; 
using System; 

public class GetAwardUI : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Button getAnotherBtn;
	public Image aniFrame;
	public Button returnBtn;
	public Image diamond;
	public Text diamondCount;
	GoogleMobileAdsScript Gds;
	private int awardCount;

	void Awake()
	{
		// The frame pulses forever from Awake, whether or not the panel is showing.
		aniFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
	}
	void Start()
	{

		// Only the day of the month is stored and compared with today's.
		if (PlayerData.GetDayExtraAward() != DateTime.Now.Day)
		{
			getAnotherBtn.gameObject.SetActive(true);
		}
		getAnotherBtn.onClick.AddListener(() =>
		{
			// Hidden at once so it cannot be tapped again while an ad is showing.
			getAnotherBtn.gameObject.SetActive(false);
			if (PlayerData.Instance.hasVip.Value)
			{
				adMgrCallBack(RewardType.none, true);
			}
			else
			{
				if (AdMgr.Instance.IsRewardVideoAdLoaded)
				{
					AdMgr.Instance.ShowRewardVideoAd(RewardType.addCoin, adMgrCallBack);
				}
				else
				{
					// The prompt reports back through netWorkCallBack whether an ad became loaded.
					NetWorkOnUICtrl.instance.Show(netWorkCallBack);
				}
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
	/// <summary>
	/// A failed load clears the amount and sends the award event, which fades this panel out
	/// through UIType.
	/// </summary>
	private void netWorkCallBack(bool loaded)
	{
		if (loaded)
		{
			
			AdMgr.Instance.ShowRewardVideoAd(RewardType.addCoin, adMgrCallBack);
		}
		else
		{
			diamondCount.text = string.Empty;
			UIEvent.evtUICtrl.Invoke(UIProcess.award);
		}
	}
	private void UIType(UIProcess type)
	{
		if (type == UIProcess.getAward)
		{
			PlayerData.Instance.isVIP();
			// Each time the panel opens, the button needs the network and no extra claim today.
			getAnotherBtn.gameObject.SetActive(NetworkStatus.isNetworkStatus() && PlayerData.GetDayExtraAward() != DateTime.Now.Day);
			VibratorCtrl.instance.playSound("奖励");
			// The free reward is rolled on each opening.
			awardCount = UnityEngine.Random.Range(int.Parse(MyinfoData.getDiamondAwardConfigure().awardMin), int.Parse(MyinfoData.getDiamondAwardConfigure().awardMax));
			diamondCount.text = "+" + awardCount.ToString();
			PlayerData.addDiamond(awardCount);
			ZALNERIO.GA_Ctrl.GA_EVENT("SettlementScreen", "CoinWatchVideo", GameUI.Instance.score.Value);
			canvasGroup.DOFade(1, 0.5f);
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
		}
		else if (type != UIProcess.getAward)
		{
			canvasGroup.DOFade(0, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}
	}

	/// <summary>
	/// Both success paths record today's day and roll a new amount that replaces the text; the ad
	/// path also logs watch counts, each raised by one before it is read. A false result clears the
	/// text and returns to the award panel.
	/// </summary>
	private void adMgrCallBack(RewardType type, bool istrue)
	{
		if (type == RewardType.addCoin)
		{
			if (istrue)
			{
				ZALNERIO.GA_Ctrl.GA_EVENT("VideoWatchtime", "GiftVideoWatch_success", 1);
				PlayerData.Instance.setAwardVideoCount(1);
				ZALNERIO.GA_Ctrl.GA_EVENT("VideoWatchCount", PlayerData.Instance.getAwardVideoCount(), 1);
				PlayerData.Instance.setGiftVideoCount(1);
				ZALNERIO.GA_Ctrl.GA_EVENT("GiftVideoWatchtime", PlayerData.Instance.getGiftVideoCount(), 1);
				PlayerData.SetDayExtraAward(DateTime.Now.Day);
				// Random.Range with ints excludes the max: with awardMin 10 and awardMax 20 the
				// result is 10 to 19.
				awardCount = UnityEngine.Random.Range(int.Parse(MyinfoData.getDiamondAwardConfigure().awardMin), int.Parse(MyinfoData.getDiamondAwardConfigure().awardMax));
				diamondCount.text = "+" + awardCount.ToString();
				PlayerData.addDiamond(awardCount);
			}
			else
			{
				diamondCount.text = string.Empty;
				ZALNERIO.GA_Ctrl.GA_EVENT("VideoWatchtime", "GiftVideoWatch_failed", 1);
                UIEvent.evtUICtrl.Invoke(UIProcess.award);
			}
		}
		else if(type == RewardType.none)
		{
			if (istrue)
			{
				PlayerData.SetDayExtraAward(DateTime.Now.Day);
				awardCount = UnityEngine.Random.Range(int.Parse(MyinfoData.getDiamondAwardConfigure().awardMin), int.Parse(MyinfoData.getDiamondAwardConfigure().awardMax));
				diamondCount.text = "+" + awardCount.ToString();
				PlayerData.addDiamond(awardCount);
			}
			else
			{
				diamondCount.text = string.Empty;
				UIEvent.evtUICtrl.Invoke(UIProcess.award);
			}
		} 
	}
}
