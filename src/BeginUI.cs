/*
 * Controls the home panel. The add-ball button spawns extra balls from a pool, and the other
 * buttons open the skin, background and settings panels, the leaderboard, or the no-ads purchase.
 * Start wires the buttons and a pulsing tween on aniFrame. init then sets skin-dependent icons and
 * subscribes to PlayerData's VIP, no-ads and skin values, each subscription tied to this object's
 * lifetime. The panel reappears on GameProcess.init or UIProcess.begin, which restart the pulse,
 * and fades out on play or any other UI event.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class BeginUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public Button ballBtn;
    public Text addBall;
    public GameObject BallPerfab;
    public GameObject hand;
    public GameObject handEnd;
    public Button ballSkinBtn;
    public Button bgSkinBtn;
    public Button settingBtn;
    public Image aniFrame;
    private GoogleMobileAdsScript Gds;

    private Tween aniFrame_t;

    public static bool isUI = false;

    public Button rankBtn;
    public Button adsBtn;
    public Image adsMark;
    public Image mark;

    public Image rankImg, vipImg;
    public Sprite rankBlueSprite;
    public Sprite rankRedSprite;
    public Sprite adsBlueSprite;
    public Sprite adsRedSprite;
    public Sprite vipBlueSprite;
    public Sprite vipRedSprite;

    public TextCtrl textctrl;

    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
        string addBallText = "+" + MyinfoData.getBallNumConfigure().ballNum;
        addBall.GetComponent<TextCtrl>().setText(3, addBallText);
        // The configured count is read once, so language changes only re-apply the same +N string.
        PlayerData.Instance.CurrentLanguage.Subscribe(language =>
        {
            addBall.GetComponent<TextCtrl>().setText(3, addBallText);
        }).AddTo(this);

        ballBtn.gameObject.SetActive(true);
        GameEvent.evtGameCtrl.AddListener(GameType);
        UIEvent.evtUICtrl.AddListener(UIType);

        aniFrame.transform.localScale = Vector3.one * 0.78f;
        // The pulse grows from 0.78 to 1.4 over half a second and back, repeating until killed.
        aniFrame_t = aniFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        ballBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "AddballBtn", 1);
            VibratorCtrl.instance.playSound("点击");

            AddBall();
            aniFrame_t.Kill();
            // Stores only the day of the month of the press.
            PlayerData.SetDayBall(System.DateTime.Now.Day);
        });
        ballSkinBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "SkinBtn", 1);
            VibratorCtrl.instance.playSound("点击");
            UIEvent.evtUICtrl.Invoke(UIProcess.ballSkin);

        });
        bgSkinBtn.onClick.AddListener(() =>
        {
            VibratorCtrl.instance.playSound("点击");

            UIEvent.evtUICtrl.Invoke(UIProcess.bgSkin);
        });
        settingBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "SetBtn", 1);


            VibratorCtrl.instance.playSound("点击");

            UIEvent.evtUICtrl.Invoke(UIProcess.setting);
        });


        // Moves the hand back and forth between its start and handEnd's x, one second each way at
        // constant speed.
        hand.gameObject.transform.DOMoveX(handEnd.transform.position.x, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        init();

    }
    void OnDestroy()
    {
        GameEvent.evtGameCtrl.RemoveListener(GameType);
        UIEvent.evtUICtrl.RemoveListener(UIType);
    }
    void AddBall()
    {
        int ballnum = int.Parse(MyinfoData.getBallNumConfigure().ballNum);
        for (int i = 0; i < ballnum; i++)
        {
            // Balls are placed 0.1 apart starting at x -1, at height 5: three balls go to -1, -0.9
            // and -0.8.
            Transform ball = PoolManager.Pools["p"].Spawn(BallPerfab, new Vector3(-1f + i * 0.1f, 5), Quaternion.identity);
            Ball b = ball.gameObject.GetComponent<Ball>();
            b.setMyLayer(LayerCtrl.Instance.selectedProjectBallLayer);
            b.rigid.gravityScale = Ball.gravityScale;
            b.addBtn = true;
        }
        // The button is hidden after one use until init or begin shows it again.
        ballBtn.gameObject.SetActive(false);
        StartCoroutine("waitUpdateBall");
    }
    IEnumerator waitUpdateBall()
    {
        // Waits four frames before resetting the projector's ball count, so the reset runs after
        // the spawned balls have existed for several frames.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        BallProjector.Instance.resetBallCount(true);
    }

    // Update is called once per frame

    void Update()
    {
    }
    IEnumerator move()
    {
        yield return null;
    }


    void GameType(GameProcess type)
    {

        switch (type)
        {
            case GameProcess.gaming:
                break;
            case GameProcess.go:
                break;
            case GameProcess.init:
                ballBtn.gameObject.SetActive(true);

                // Kills any running pulse and resets the scale first, so repeated events do not
                // stack tweens and each pulse starts from 0.78.
                aniFrame.transform.DOKill();
                aniFrame.transform.localScale = Vector3.one * 0.78f;
                aniFrame_t = aniFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                canvasGroup.DOFade(1, 0.5f);
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;
                StartCoroutine(move());

                break;
            case GameProcess.over:
                break;
            case GameProcess.play:
                aniFrame_t.Kill();
                canvasGroup.DOFade(0, 0.5f);
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                break;
            case GameProcess.start:
                break;
            case GameProcess.stop:
                break;

        }

    }
    void UIType(UIProcess type)
    {

        switch (type)
        {
            case UIProcess.begin:
                ballBtn.gameObject.SetActive(true);

                aniFrame.transform.DOKill();
                aniFrame.transform.localScale = Vector3.one * 0.78f;
                aniFrame_t = aniFrame.transform.DOScale(1.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                canvasGroup.DOFade(1, 0.5f);
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;


                break;
            default:
                // Any UI event other than begin hides the home panel and stops its pulse.
                aniFrame_t.Kill();
                canvasGroup.DOFade(0, 0.5f);
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                break;
        }
    }

    #region Init
    void init()
    {
        initImage(PlayerData.Instance.gameSkin.Value);
        mark.enabled = PlayerData.Instance.hasVip.Value ? false : true;
        adsMark.enabled = PlayerData.Instance.noAds.Value ? false : true;
        // The ads button and its mark are shown only while no-ads is off, and the subscriptions
        // below keep them in step later.
        adsBtn.gameObject.SetActive(!PlayerData.Instance.noAds.Value);


        PlayerData.Instance.noAds.Subscribe(x =>
               {
                   adsBtn.gameObject.SetActive(!x);
                   adsMark.enabled = PlayerData.Instance.noAds.Value ? false : true;
               }
       ).AddTo(this);

        PlayerData.Instance.gameSkin.Subscribe(x =>
                {

                    initImage(x);

                }
       ).AddTo(this);
        PlayerData.Instance.hasVip.Subscribe(x =>
                {
                    mark.enabled = x ? false : true;

                }
       ).AddTo(this);




        rankBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "RankBtn", 1);

            VibratorCtrl.instance.playSound("点击");
            Leaderboard.instance.showLeaderboard();

        });

        adsBtn.onClick.AddListener(() =>
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "VIPBtn", 1);
            VibratorCtrl.instance.playSound("点击");

            // When SomeClass.AdsData() is true, the no-ads state is restored locally without a
            // purchase. Otherwise product 1001 is bought and onResult_ads handles the outcome.
            if (!SomeClass.AdsData())
            {
                ZALNERIO.IAPCtrl.BuyProduct("1001", new System.Action<bool>(onResult_ads));
            }
            else
            {
                PlayerData.setNoAds(true);
                textctrl.setNoAds(26);
                PlayerPrefs.SetInt("Hw_NoAds", 1);
            }


        });

    }


    #region 购买处理
    void onResult_ads(bool result)
    {
        if (result)
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "NOADPay", "success");

            SomeClass.SaveAdsData();
            PlayerPrefs.SetInt("Hw_NoAds", 1);

        }
        else
        {
            ZALNERIO.GA_Ctrl.GA_EVENT("HomeScreen", "NOADPay", "failed");
        }
        // Runs for both outcomes, so a failed purchase sets no-ads to false.
        PlayerData.setNoAds(result);

    }
    #endregion

    #endregion

    //所有关于图片的随皮肤改变
    void initImage(int x)
    {
        // Skin 1 uses the blue sprites and skin 2 the red ones; any other value leaves the current
        // sprites.
        if (x == 1)
        {
            rankImg.sprite = rankBlueSprite;
            vipImg.sprite = vipBlueSprite;
            adsBtn.GetComponent<Image>().sprite = adsBlueSprite;

        }
        else if (x == 2)
        {
            rankImg.sprite = rankRedSprite;
            vipImg.sprite = vipRedSprite;
            adsBtn.GetComponent<Image>().sprite = adsRedSprite;

        }
    }
}
