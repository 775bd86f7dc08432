/*
 * Shows the extra reward panel: the amount is rolled once in Awake from extraMin and extraMax,
 * then credited and faded in on each getExtraAward event. Any other event hides it.
 */
using DG.Tweening; 
using UnityEngine; 
using UnityEngine.UI; 
using UniRx; 
using UnityEngine.Events; 
using System; 
public class GetExtraAwardUI : MonoBehaviour 
{ 

	public CanvasGroup canvasGroup;
	public Button returnBtn;
	public Image diamond;
	public Text diamondCount;
	private int extraCount;
	void Awake()
	{
		// The max is excluded: extraMin 5 and extraMax 8 give 5, 6 or 7.
		extraCount = UnityEngine.Random.Range(int.Parse(MyinfoData.getDiamondAwardConfigure().extraMin), int.Parse(MyinfoData.getDiamondAwardConfigure().extraMax));
		diamondCount.text = "+" + extraCount.ToString();
	}
	void Start()
	{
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
		if(type == UIProcess.getExtraAward)
		{
			VibratorCtrl.instance.playSound("奖励");
			// Each getExtraAward event adds the same extraCount again.
			PlayerData.addDiamond(extraCount);
			canvasGroup.DOFade(1, 0.5f);
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
		}
		else if (type != UIProcess.getExtraAward)
		{
			canvasGroup.DOFade(0, 0.5f);
			canvasGroup.blocksRaycasts = false;
			canvasGroup.interactable = false;
		}
	}
}
