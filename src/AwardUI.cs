/*
 * Drives the end-of-round settlement panel. It shows the round score and the best score, logs
 * play-time analytics, and runs a free reward that unlocks again 43200 seconds (12 hours) after
 * the last claim. Start uses the stored claim time to decide whether the reward button or a
 * countdown is shown. Update ticks the countdown until the reward returns, and the button handlers
 * switch panels through UIEvent and GameEvent. The panel fades in when UIProcess.award arrives and
 * fades out through hide. Play time is measured from the static nTime, which gameType resets and
 * UIType adds to the totals.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AwardUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Button awardBtn;
    public Button getBallBtn;
    public Button againBtn;
    public Image awardFrame;
    public Image getBallFrame;
    /// <summary>
    /// Looping pulse tweens, each created only when its frame first needs to pulse.
    /// </summary>
    private Tween aniAwardFrame;
    private Tween aniGetBallFrame;
    public Text curText;
    public Text highScore;
    public Text time;
    /// <summary>
    /// Set once a countdown is running; Update does nothing while it is false.
    /// </summary>
    private bool startTime;
    /// <summary>
    /// Whole seconds elapsed since the last claim.
    /// </summary>
    private ulong intervalTime;
    /// <summary>
    /// Diamond cost read from the price configuration in Start; UIType compares the balance with it
    /// to enable the get-ball button.
    /// </summary>
    private int price;
    public Image diamondImage;
    public Text diamongText;

    private bool showBanner;
    private GoogleMobileAdsScript Gds;

    private int continueTimes;
    private float allTime;

    /// <summary>
    /// Real time at which the current play segment began. It is set by gameType on go and play and
    /// is static, so getReviveTime can be called without an instance.
    /// </summary>
    public static float nTime = 0;
    /// <summary>
    /// Seconds played in earlier segments, added at each pause and cleared on play.
    /// </summary>
    public static float reviveTime;

    int needTime = 43200;//half day

    void Awake()
    {
        // Subscribed in Awake, before Start, and removed again in OnDestroy.
        GameEvent.evtGameCtrl.AddListener(gameType);
        showBanner = true;
    }

    // Use this for initialization
    void Start()
    {
        price = int.Parse(MyinfoData.getPriceConfigure().price);

        // A stored time of 0 means no reward has been claimed yet, and the else branch treats it
        // like an expired cooldown.
        if (PlayerData.GetLastTime() != 0)
        {
            // Ticks are 100-nanosecond units, so TimeSpan converts the difference to seconds. For
            // a claim 10 hours ago intervalTime is 36000, below 43200, so the countdown branch
            // runs.
            TimeSpan deltaTime = new TimeSpan(DateTime.Now.Ticks - PlayerData.GetLastTime());
            intervalTime = (ulong)deltaTime.TotalSeconds;

            if ((int)intervalTime >= needTime)
            {
                time.text = "FREE REWARDS";
                awardBtn.enabled = true;
                awardFrame.gameObject.SetActive(true);
                getBallFrame.gameObject.SetActive(false);
                aniAwardFrame = awardFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            else if ((int)intervalTime < needTime)
            {
                startTime = true;
                awardBtn.enabled = false;
                awardFrame.gameObject.SetActive(false);
                getBallFrame.gameObject.SetActive(true);
                aniGetBallFrame = getBallFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else if (PlayerData.GetLastTime() == 0)
        {
            time.text = "FREE REWARDS";
            awardBtn.enabled = true;
            awardFrame.gameObject.SetActive(true);
            getBallFrame.gameObject.SetActive(false);
            aniAwardFrame = awardFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }


        // Claiming stores now as the new claim time, swaps the pulsing reward frame for the
        // get-ball frame and restarts the countdown before leaving for the reward screen.
        awardBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("SettlementScreen", "FreeGiftWatchVideo", GameUI.Instance.score.Value);
            VibratorCtrl.instance.playSound("点击");

            PlayerData.SetLastTime(DateTime.Now.Ticks);
            aniAwardFrame.Pause();
            startTime = true;
            // Disabling the Button component stops it reacting to clicks until Update enables it
            // again.
            awardBtn.enabled = false;
            awardFrame.gameObject.SetActive(false);
            getBallFrame.gameObject.SetActive(true);
            aniGetBallFrame = getBallFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            aniAwardFrame.Pause();

            UIEvent.evtUICtrl.Invoke(UIProcess.getAward);

            hide();
        });

        getBallBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");

            UIEvent.evtUICtrl.Invoke(UIProcess.getSkin);
            hide();
        });


        againBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");
            continueTimes++;

            // Returns to the home panel and re-initialises the game, then hides this panel.
            UIEvent.evtUICtrl.Invoke(UIProcess.begin);
            GameEvent.evtGameCtrl.Invoke(GameProcess.init);

            hide();

            ZALNERIO.GA_Ctrl.GA_EVENT("SettlementScreen", "HomeBtn", GameUI.Instance.score.Value);

            // The interstitial is requested only when OverUI.hasRevive is false.
            if (!OverUI.hasRevive)
            {
                GA.interAD("SettlementScreen", "HomeBtn");
            }
            // Exactly one follow-up panel opens: the store-rating prompt when
            // PlayerData.isShowHighScore returns true, otherwise the VIP panel.
            if (PlayerData.isShowHighScore())
            {
                AppStoreScoreUICtrl.Show();
            }
            else
            {
                VipUICtrl.instance.Show();
            }


        });

        // UI events are listened to only from Start, after the buttons are wired.
        UIEvent.evtUICtrl.AddListener(UIType);
    }

    void OnDestroy()
    {
        GameEvent.evtGameCtrl.RemoveListener(gameType);
        UIEvent.evtUICtrl.RemoveListener(UIType);
    }
    void Update()
    {
        if (startTime)
        {
            // Recomputed from the stored claim time every frame, so the countdown follows the wall
            // clock rather than frame time. With 36000 seconds elapsed the remaining span is 7200
            // seconds, shown as 02:00:00.
            TimeSpan deltaTime = new TimeSpan(DateTime.Now.Ticks - PlayerData.GetLastTime());
            intervalTime = (ulong)deltaTime.TotalSeconds;
            TimeSpan remaining = new TimeSpan(0, 0, needTime - (int)intervalTime);
            time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds);

            // aniAwardFrame is only created at Start when the reward was available then, so it is
            // made here otherwise.
            if ((int)intervalTime >= needTime)
            {
                // startTime stays true, so once the cooldown has passed this block runs on every
                // frame and replaces the formatted text within that same frame.
                time.text = "FREE REWARDS";
                awardBtn.enabled = true;
                awardFrame.gameObject.SetActive(true);
                getBallFrame.gameObject.SetActive(false);

                if (aniAwardFrame == null) aniAwardFrame = awardFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                aniAwardFrame.Play();
                aniGetBallFrame.Pause();
            }
        }
    }
    #region UIType
    /// <summary>
    /// Only award and pause change anything here; other UI events leave this panel as it is, and
    /// only hide fades it out.
    /// </summary>
    void UIType(UIProcess type)
    {
        switch (type)
        {
            case UIProcess.award:
                {
                    PlayerData.setPlayCount(1);
                    // The banner is shown at most once per panel instance, because showBanner is
                    // cleared the first time a loaded banner is displayed.
                    if (AdMgr.Instance.isBannerAdLoaded && showBanner)
                    {
                        showBanner = false;
                        AdMgr.Instance.ShowBanner();
                    }
                    ZALNERIO.GA_Ctrl.GA_EVENT("PlayCount", PlayerData.getPlayCount(), 1);

                    ZALNERIO.GA_Ctrl.GA_EVENT("SettlementScreen", "Show", GameUI.Instance.score.Value);

                    // With 3 diamonds and a price of 10 the label reads 3/10 and the get-ball
                    // button is disabled; at 10 or more it reads GET A BALL. The two checks are
                    // complementary, so exactly one applies.
                    if (PlayerData.Instance.diamond.Value < price)
                    {
                        diamongText.text = PlayerData.Instance.diamond.Value.ToString() + "/" + price.ToString();

                        getBallBtn.enabled = false;
                        diamondImage.gameObject.SetActive(true);
                        getBallFrame.gameObject.SetActive(false);


                    }
                    if (PlayerData.Instance.diamond.Value >= price)
                    {
                        diamongText.text = "GET A BALL";
                        getBallBtn.enabled = true;
                        diamondImage.gameObject.SetActive(false);
                        getBallFrame.gameObject.SetActive(true);


                    }




                    canvasGroup.DOFade(1f, 0.5f);
                    canvasGroup.blocksRaycasts = true;
                    canvasGroup.interactable = true;
                    curText.text = GameUI.Instance.score.Value.ToString();
                    //判断是否 记录保存最高分

                    if (ChangeMode.mode == 1)
                    {
                        // Modes 1 and 2 both keep their best in the turbo score; in any other mode
                        // the highScore text is left as it was.
                        if (PlayerData.GetTurboScore() < GameUI.Instance.score.Value)
                        {
                            PlayerData.SetTurboScore(GameUI.Instance.score.Value);
                            highScore.text = GameUI.Instance.score.Value.ToString();
                        }
                        else
                        {
                            highScore.text = PlayerData.GetTurboScore().ToString();
                        }

                    }
                    else if (ChangeMode.mode == 2)
                    {

                        if (PlayerData.GetTurboScore() < GameUI.Instance.score.Value)
                        {
                            PlayerData.SetTurboScore(GameUI.Instance.score.Value);
                            highScore.text = GameUI.Instance.score.Value.ToString();
                        }
                        else
                        {
                            highScore.text = PlayerData.GetTurboScore().ToString();
                        }
                        // This is checked after the update above, so it holds when the score ties
                        // or beats the stored best, and the score is then reported to the
                        // leaderboard.
                        if (PlayerData.GetTurboScore() <= GameUI.Instance.score.Value)
                        {
                            Leaderboard.instance.reportScore(GameUI.Instance.score.Value, Leaderboard.instance.score_record);
                        }
                    }
                    // The label text is what tells this method the reward is claimable, so the
                    // get-ball frame is hidden while the reward frame pulses.
                    if (time.text == "FREE REWARDS")
                    {
                        getBallFrame.gameObject.SetActive(false);
                        aniGetBallFrame.Pause();
                    }

                    // Adds the seconds since the last go or play to the round total. With nTime
                    // 100 and now 160, 60 seconds are added.
                    allTime += Time.realtimeSinceStartup - nTime;

                    ZALNERIO.GA_Ctrl.GA_EVENT("QUICKMODE_Time", (int)allTime, GameUI.Instance.score.Value);



                    PlayerData.Instance.setAllTimeDay((int)allTime);
                    PlayerData.Instance.setAllGameCountDat(1);
                    int dayTime = PlayerData.Instance.getAllTimeDay();
                    string timeLabel = string.Empty;
                    // Buckets the stored daily total: 75 seconds gives 60s, 400 gives 300s, and
                    // anything under 15 leaves the label empty.
                    if (dayTime >= 15 && dayTime < 60)
                    {
                        timeLabel = "15s";
                    }
                    else if (dayTime >= 60 && dayTime < 300)
                    {
                        timeLabel = "60s";
                    }
                    else if (dayTime >= 300)
                    {
                        timeLabel = "300s";
                    }
                    ZALNERIO.GA_Ctrl.GA_EVENT("GameTime", timeLabel, PlayerData.Instance.getAllGameCountDay());


                    break;
                }
            case UIProcess.over:

                break;
            case UIProcess.pause:
                // Pausing banks the running segment into both totals. nTime is not moved here; the
                // next go event restarts it.
                allTime += Time.realtimeSinceStartup - nTime;
                reviveTime += Time.realtimeSinceStartup - nTime;
                break;


        }
    }
    #endregion

    /// <summary>
    /// Revive time so far: the banked total plus the segment still running since nTime.
    /// </summary>
    public static float getReviveTime()
    {
        return reviveTime + (Time.realtimeSinceStartup - nTime);
    }

    #region gameType
    void gameType(GameProcess type)
    {

        switch (type)
        {
            case GameProcess.gaming:
                break;
            // go restarts the segment clock without clearing the totals. play starts a fresh round
            // by also zeroing both totals.
            case GameProcess.go:
                nTime = Time.realtimeSinceStartup;
                break;

            case GameProcess.init:
                break;
            case GameProcess.over:
                break;
            case GameProcess.play:
                nTime = Time.realtimeSinceStartup;
                allTime = 0;
                reviveTime = 0;
                break;
            case GameProcess.start:
                break;
            case GameProcess.stop:

                break;

        }

    }

    #endregion

    #region hide
    void hide()
    {
        // Input is cut off at once while the fade runs for half a second.
        canvasGroup.DOFade(0, 0.5f);
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
    }
    #endregion

    void OnApplicationPause(bool pause)
    {
    }
}
