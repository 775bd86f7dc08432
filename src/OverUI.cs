/*
 * Runs the game-over revive screen. On UIProcess.over with a revive still available and a network
 * connection, it fades in, updates the turbo high score, counts the shown score up and starts a
 * 10-second countdown. A timeout or Continue raises UIProcess.award instead. A revive comes from a
 * VIP shortcut, an already loaded reward video, or NetWorkOnUICtrl's wait panel. Success clears
 * high balls and blocks and raises GameProcess.go.
 */
using ZALNERIO;
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class OverUI : MonoBehaviour {
	/// <summary>
	/// Static. It is set on GameProcess.play and cleared in Resurgence, so a second game over in
	/// the same run goes straight to award.
	/// </summary>
	public static bool hasRevive = false;

	public CanvasGroup canvasGroup;
	public Button continueBtn;

	public Button reviveBtn1;
	public Button reviveBtn2;

	public Sprite reviveBtn2SpriteBlue;
	public Sprite reviveBtn2SpriteRed;

	public Image lightBg;
	public Image timeBg;

	public Sprite lightBlue;
	public Sprite lightRed;

	public Sprite timeBlue;
	public Sprite timeRed;

	public Text  reviveText;

	Vector3 targetRotation = new Vector3(0, 0, 1);

	public Text curText;
	public Text highScore;
	
	public Image aniFrame;
	Tween aniFrame_t;


	/// <summary>
	/// Countdown length in seconds, shared by waitStop and the fill tween so the ring empties as
	/// the timer ends.
	/// </summary>
	float time = 10.0f;


	GoogleMobileAdsScript Gds;
	int shownScore;
	bool aniScoreBool = false;

	void init(){
		initImage(PlayerData.Instance.gameSkin.Value);
        PlayerData.Instance.gameSkin.Subscribe((x) =>
        {
            initImage(x);
        }).AddTo(this);
	}
	 
	void initImage(int x){
		if (x == 1){
			reviveBtn2.GetComponent<Image>().sprite = reviveBtn2SpriteBlue;
			lightBg.sprite 							= lightBlue;
			timeBg.sprite 							= timeBlue;
		}else if(x == 2){
			reviveBtn2.GetComponent<Image>().sprite = reviveBtn2SpriteRed;
			lightBg.sprite 							= lightRed;
			timeBg.sprite 							= timeRed;
		}
	}	

	void Start () {
		
		continueBtn.onClick.AddListener(() => {
			VibratorCtrl.instance.playSound("点击");
			UIEvent.evtUICtrl.Invoke(UIProcess.award);
			hide();	
			
			GA_Ctrl.GA_EVENT( "ReviveScreen", "Continue", GameUI.Instance.score.Value);
			GA.interAD("ReviveScreen", "ReviveInterWatch");
		});

		reviveBtn1.onClick.AddListener(() => {
            // Both buttons are disabled so a double tap cannot request two videos; show re-enables
            // them.
            PauseUI.invideo = true;
            VibratorCtrl.instance.playSound("点击");
            reviveBtn1.interactable = false;
            reviveBtn2.interactable = false;

            adAlreadyShow();
        });

		reviveBtn2.onClick.AddListener(() => {
            PauseUI.invideo = true;
            VibratorCtrl.instance.playSound("点击");
            reviveBtn1.interactable = false;
            reviveBtn2.interactable = false;

            adAlreadyShow();
        
        	
		});
		
		
		
		UIEvent.evtUICtrl.AddListener(UIType);
        GameEvent.evtGameCtrl.AddListener(GameType);

        init();
	}

	
	void OnDestroy () {
		
		UIEvent.evtUICtrl.RemoveListener(UIType);
        GameEvent.evtGameCtrl.RemoveListener(GameType);
	}

	
	void Update () {
		if (aniScoreBool){
			// Counts by 1 up to 30, then by a thirtieth of the final score each frame. For a score
			// of 300 it goes 1 to 30, then 40, 50 and on to 300, in 57 frames.
			if (shownScore >= 30){
				shownScore += GameUI.Instance.score.Value / 30;
				VibratorCtrl.instance.playSound("刷分");
			}
			if (shownScore < 30){
				shownScore++;
				VibratorCtrl.instance.playSound("刷分");
			}
			curText.text = shownScore.ToString();
			// The last frame writes the exact score, so an overshoot is never left on screen: for
			// 305 the steps reach 310 and the text shows 305.
			if (shownScore >= GameUI.Instance.score.Value){
				VibratorCtrl.instance.playSound("刷分");
				VibratorCtrl.instance.playSound("分数刷完");
				curText.text = GameUI.Instance.score.Value.ToString();
				aniScoreBool = false;
				shownScore = 0;
			}

		}
		
	}

	void adAlreadyShow(){
		GA_Ctrl.GA_EVENT( "ReviveScreen", "ReviveWatchVideo", GameUI.Instance.score.Value);

		//vip
		if (PlayerData.Instance.hasVip.Value){
			// VIP players revive without any ad; the callback runs with RewardType.none and true.
			adMgrCallBack(RewardType.none, true);
			hide();
			return;
		}

		


		if (AdMgr.Instance.IsRewardVideoAdLoaded){
			AdMgr.Instance.ShowRewardVideoAd(RewardType.revive, adMgrCallBack);
			hide();
			return;
		}

		//显示动画
		// The wait for a video decides the revive, so the countdown stops here.
		StopCoroutine("waitStop");
		NetWorkOnUICtrl.instance.Show(netWorkCallBack);
	}

	/// <summary>
	/// Hides the screen in both cases. With no ad after the wait, the run goes to award and the
	/// video flag clears.
	/// </summary>
	void netWorkCallBack(bool alreadyLoaded){
		//loadResult
		if( alreadyLoaded ){
			AdMgr.Instance.ShowRewardVideoAd(RewardType.revive, adMgrCallBack);	
		}else{
			UIEvent.evtUICtrl.Invoke(UIProcess.award);
			PauseUI.invideo = false;
		}

		hide();
	}

	void Resurgence (){
		// Removes balls above y 3 from the list and despawns them from pool p. Decrementing i
		// keeps the loop on the element that moved into the freed slot.
		for(int i = 0; i < GenerateBall.gameObj.Count; i++){
			GameObject go = GenerateBall.gameObj[i].gameObject;
			if(go.transform.position.y > 3){
				GenerateBall.gameObj.Remove(go);
				if (PoolManager.Pools["p"].IsSpawned(go.transform)){
					PoolManager.Pools["p"].Despawn(go.transform);

				}
				--i;
			}
		}

		// Same pass for Block.dieBlock, removing by index.
		for(int i = 0; i < Block.dieBlock.Count; i++){
			GameObject go = Block.dieBlock[i].gameObject;
			if(go.transform.position.y > 3){
				Block.dieBlock.RemoveAt(i);
				if (PoolManager.Pools["p"].IsSpawned(go.transform)){
					PoolManager.Pools["p"].Despawn(go.transform);
				}
				--i;
			}
		}

		// Hidden at once, without a fade, before play resumes through GameProcess.go.
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
		hasRevive = false;

		GameEvent.evtGameCtrl.Invoke(GameProcess.go);

	}


	/// <summary>
	/// home and start hide the screen at once; play re-arms the revive; the other states do nothing
	/// here.
	/// </summary>
	void GameType(GameProcess type){
		switch (type){
			case GameProcess.home:
				canvasGroup.alpha = 0;
				canvasGroup.blocksRaycasts = false;
				canvasGroup.interactable = false;

			break;

			case GameProcess.start:
				canvasGroup.alpha = 0;
				canvasGroup.blocksRaycasts = false;
				canvasGroup.interactable = false;

			break;
			case GameProcess.play:
				hasRevive = true;
			break;


			case GameProcess.gaming:
			case GameProcess.stop:
			
			case GameProcess.go:
			case GameProcess.over:
			break;
		}
	}

	void UIType(UIProcess type){
		switch (type){
			case UIProcess.over:
                if (hasRevive)
                {
                    if (AdMgr.Instance.IsRewardVideoAdLoaded)
                    {
                        GA_Ctrl.GA_EVENT("ReviveScreen", "RewardVideoLoaded", "success" );
                    }
                    else
                    {
                        GA_Ctrl.GA_EVENT("ReviveScreen", "RewardVideoLoaded", "false"  );
                    }
                }
                PlayerData.Instance.isVIP();

				//网络判断
				if(hasRevive && NetworkStatus.isNetworkStatus()){

					// For VIP players the first button's image goes fully transparent and the text
					// is centered. Otherwise the image is opaque and the text sits 90 units lower.
					Color tmpColor = reviveBtn1.GetComponent<Image>().color;
					tmpColor.a = PlayerData.Instance.hasVip.Value ? 0 : 1;
					reviveBtn1.GetComponent<Image>().color = tmpColor;
					
					if(PlayerData.Instance.hasVip.Value){
						reviveText.rectTransform.anchoredPosition =  new Vector3(0,0,0);
					}else{
						reviveText.rectTransform.anchoredPosition =  new Vector3(0,-90,0);
					}
				


					show();
				}else{
					// With no revive left or no network, the screen is skipped and the run goes
					// straight to award.
					UIEvent.evtUICtrl.Invoke(UIProcess.award);
				}
			break;

			case UIProcess.award:
			break;
		}
	}

	void show(){
		GA_Ctrl.GA_EVENT("QUICKMODE_TimeReviev",(int)AwardUI.getReviveTime(),GameUI.Instance.score.Value);

		GA_Ctrl.GA_EVENT("ReviveScreen", "Show", GameUI.Instance.score.Value);


		reviveBtn1.interactable = true;
		reviveBtn2.interactable = true;
		if (aniFrame_t != null){
			aniFrame_t.Kill();
		}
		timeBg.fillAmount = 1;
		lightBg.transform.rotation = Quaternion.identity;
		// Resets time scale to 1 so the 10 s countdown and the fades run at normal speed.
		Time.timeScale = 1;

		canvasGroup.DOFade(1, .5f);
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;

		// Modes 1 and 2 both compare against and store the turbo high score. Any other mode skips
		// the high score and the count-up.
		if (ChangeMode.mode == 1){
			if (PlayerData.GetTurboScore() < GameUI.Instance.score.Value){
				PlayerData.SetTurboScore(GameUI.Instance.score.Value);
				highScore.GetComponent<Text>().text = GameUI.Instance.score.Value.ToString();
			}else{
				highScore.GetComponent<Text>().text = PlayerData.GetTurboScore().ToString();
			}
			aniScoreBool = true;
		}else if(ChangeMode.mode == 2){
			if (PlayerData.GetTurboScore() < GameUI.Instance.score.Value){
				PlayerData.SetTurboScore(GameUI.Instance.score.Value);
				highScore.GetComponent<Text>().text = GameUI.Instance.score.Value.ToString();
			}else{
				highScore.GetComponent<Text>().text = PlayerData.GetTurboScore().ToString();
			}
			aniScoreBool = true;
		}
		initAnima();

		
	}

	void hide(){
		// Stops the coroutines by name because initAnima started them by name. Stopping waitStop
		// keeps a hidden screen from raising award later.
		StopCoroutine("lightBackRotine");
        StopCoroutine("waitStop");

        if (aniFrame_t != null)
        {
            aniFrame_t.Kill();
            aniFrame_t = null;
        }
        canvasGroup.DOFade(0, .5f);
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;

	}

	/// <summary>
	/// A revive result logs analytics and adds one to both video counters on success, and goes to
	/// award on failure. PauseUI.invideo is cleared either way.
	/// </summary>
	void adMgrCallBack(RewardType type, bool istrue){
		if(type == RewardType.revive){
			if(istrue){
				GA_Ctrl.GA_EVENT("VideoWatchtime", "ReviveVideoWatch_success", 1);
				GA_Ctrl.GA_EVENT("ReviveScreen", "1", "success" );

                PlayerData.Instance.setAwardVideoCount(1);
                GA_Ctrl.GA_EVENT("VideoWatchCount", PlayerData.Instance.getAwardVideoCount(), 1);

                PlayerData.Instance.setReviveVideoCount(1);
                GA_Ctrl.GA_EVENT("ReviveVideoWatchtime", PlayerData.Instance.getReviveVideoCount(), 1);
				
				Resurgence();
                PauseUI.invideo = false;
			}else{
                GA_Ctrl.GA_EVENT("VideoWatchtime", "ReviveVideoWatch_failed", 1);
                GA_Ctrl.GA_EVENT("ReviveScreen", "1", "false"  );
				UIEvent.evtUICtrl.Invoke(UIProcess.award);
				hide();
                PauseUI.invideo = false;
			}

			return;
		}

		// RewardType.none comes from the VIP path and skips the analytics and counters.
		switch (type){
			case RewardType.none:
		
			if(istrue){
				Resurgence();
                PauseUI.invideo = false;
			}else{
				UIEvent.evtUICtrl.Invoke(UIProcess.award);
				hide();
                PauseUI.invideo = false;
			}

			break;
		}


	}

	void initAnima(){
		StartCoroutine("lightBackRotine");
		StartCoroutine("waitStop");
		// Empties the timer ring over the same 10 s that waitStop waits.
		aniFrame_t = timeBg.DOFillAmount(0, time);
	}

	IEnumerator waitStop(){
		yield return new WaitForSeconds(time);
		
		UIEvent.evtUICtrl.Invoke(UIProcess.award);
		hide();
	}

	IEnumerator lightBackRotine(){
		yield return null;
		while(true){
			// Turns the light 1 degree around z every frame until hide stops the coroutine, so the
			// spin speed follows the frame rate.
			lightBg.transform.rotation *= Quaternion.Euler(targetRotation);
			yield return null;
		}
	}


}
