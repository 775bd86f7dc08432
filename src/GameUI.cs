/*
 * Runs the in-game HUD: the score readout with its milestone and new-record banners, the reload
 * countdown fill, a speed-up icon that changes Time.timeScale after a delay, and a blinking dead
 * line. Awake publishes Instance and creates the score property. Start then pins each HUD element
 * over a world transform and subscribes to GameEvent events and PlayerData values. Every score
 * change runs through one subscriber, which checks the record first and then the next entry of the
 * MyinfoData milestone table; that entry also sets PlayerData's time speed. GameType resets or
 * resumes this state as game-process events arrive.
 */
using UnityEngine; 
using System; 
using System.Collections; 
using DG.Tweening; 
using UnityEngine.UI; 
using System.Collections.Generic; 
using UniRx; 
using System.Collections.Concurrent; 
using UnityEngine.Events; 
using System.Globalization; 

public class GameUI : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake; the static addScore and setScore go through it, so calling them before
	/// Awake gives a NullReferenceException.
	/// </summary>
	public static GameUI Instance;
	/// <summary>
	/// Index of the next milestone to check; it moves up by one per milestone crossed and returns
	/// to 0 whenever the score becomes 0.
	/// </summary>
	private int scoreLineIndex = 0;
	public static int Score;
	public Button settingBtn;
	public Image speedImg;
	public Image deadLine;

	public ReactiveProperty<int> score { get; private set; }
    public static void addScore(int _score)
    {
        Instance.score.Value += _score;
    }

    /// <summary>
    /// Unlike addScore, this also resets the time speed, so every new round in GameType starts at
    /// the base speed.
    /// </summary>
    public static void setScore(int _score)
    {
        Instance.score.Value = _score;
        PlayerData.resetTimeSpeed();
    }

    public bool stateTime;
	private float timer;
	private int hour;
	private int minute;
	private int second;

	//状态栏字符
	public Text ballText,scoreText,diamondCount;

	private Tweener D_tweener;
	private Tweener S_tweener;

	//成就提示框
	private bool aniBool = true;
	/// <summary>
	/// Blocks further milestone banners while one is on screen; the completion callback in
	/// AniScoreAfter sets it back.
	/// </summary>
	private bool oneScore=true;
	public Image scoreLine_l, SscoreLine_R, bg;
	public Text aniScore;

	//状态栏图标
	public Transform DiamondTrans, scoreTrans, ballsCountTrans;
	public Image diamondImg;
	public Text ballparentT;

	//特效点
	public Transform pauseTrans, reloadTrans;

	//倒计时
	public Image reloadImg;
	public Sprite reloadBlue, reloadRed;
	private float time;

    /// <summary>
    /// Skin 1 picks the blue sprite and skin 2 the red; any other value leaves the current sprite.
    /// </summary>
    private void init(int skin)
	{
		if (skin == 1)
		{
			reloadImg.sprite = reloadBlue;
		}
		else if(skin == 2)
		{
			reloadImg.sprite = reloadRed;
		}
	}

	public void showReload(float allTime)
	{
		// A running countdown is stopped first, so two coroutines never write fillAmount at once;
		// stopping by name works because the coroutine is started by name.
		StopCoroutine("roadTimeRotine");

		if(reloadImg.enabled == false)
		{
			reloadImg.enabled = true;
		}
		reloadImg.fillAmount = 0;
		StartCoroutine("roadTimeRotine", allTime);
	}

	/// <summary>
	/// Set when the record banner fires on a score change, so the milestone check skips that same
	/// change.
	/// </summary>
	private bool showHighScore = false;
    /// <summary>
    /// True while the new-record banner plays; AniScore then returns early and milestones still
    /// apply speed but show no text.
    /// </summary>
    private bool _highScore=false;
    /// <summary>
    /// Fills the image over allTime scaled seconds, so a timeScale of 0 freezes it; with allTime 2,
    /// the fill is 0.5 after one second. The clamp makes the last fill exactly 1, and the image
    /// hides two frames later. With allTime of 0 or less the loop is skipped and the image hides at
    /// fill 0.
    /// </summary>
    IEnumerator roadTimeRotine(float allTime)
	{
		time = 0;
        while (time < allTime)
        {
            time += Time.deltaTime;
            if (time >= allTime)
            {
                time = allTime;
            }
            reloadImg.fillAmount = time / allTime;
            yield return null;
        }
        yield return null;
		yield return null;
		reloadImg.enabled = false;
	}

	public Vector3 getDiamondPosition()
	{
		if (DiamondTrans != null)
		{
			return DiamondTrans.position;
		}
		// Fixed world position used when DiamondTrans is not assigned.
		return new Vector3(2.121f, 4.802f,0);
	}
    /// <summary>
    /// Becomes true once Timer finishes; GameType go reads it to restore the faster timeScale after
    /// a pause.
    /// </summary>
    private bool isSpeedUp;
    private bool deadLineShown;
    public Canvas canvas;
    void Awake()
    {
        Instance = this;
        score = new ReactiveProperty<int>(0);
        score.Value = 0;
        scoreLineIndex = 0;
    }
    // Use this for initialization
    void Start()
    {

        // Needs canvas and Camera.main, as setPosition converts each world point into a canvas
        // point.
        setPosition(DiamondTrans.position, diamondImg.rectTransform);
        setPosition(scoreTrans.position, scoreText.rectTransform);
        setPosition(ballsCountTrans.position, ballparentT.rectTransform);
        setPosition(reloadTrans.position, reloadImg.rectTransform);
        setPosition(pauseTrans.position, settingBtn.gameObject.transform as RectTransform);
        GameEvent.speedUp.AddListener(SpeedUp);
        GameEvent.evtGameCtrl.AddListener(GameType);
        GameEvent.deadAni.AddListener(DeadAniAction);
        // The pause time is stored in ticks before the pause event is sent.
        settingBtn.onClick.AddListener(() => { VibratorCtrl.instance.playSound("点击");PlayerData.SetPauseTime(DateTime.Now.Ticks); UIEvent.evtUICtrl.Invoke(UIProcess.pause); });
        init(PlayerData.Instance.gameSkin.Value);

        PlayerData.Instance.gameSkin.Subscribe(x => { init(x); }).AddTo(this);
		// Example: with milestone 50 at index 0, a change from 48 to 52 shows "50", applies that
		// entry's time speed and moves to index 1. Only one milestone is handled per change, and
		// none while oneScore is false, so a skipped line is caught on a later change. Mode 1
		// shows the record as a plain banner; mode 2 passes true and plays the record sound.
		score.Subscribe(x =>
		{
			if(x == 0)
			{
				scoreLineIndex = 0;
				
			}
			showHighScore = false;
			if (ChangeMode.mode == 1)
			{
				if(x > (PlayerData.GetTurboScore()) && aniBool && PlayerData.GetTurboScore() >0)
				{
					showHighScore = true;
					aniScore.text = MyinfoData.getTextContent(29);
					AniScore();
					aniBool = false;
				}

		    }
			else if (ChangeMode.mode == 2)
			{
				if (x > (PlayerData.GetTurboScore()) && aniBool && PlayerData.GetTurboScore() > 0)
				{
					showHighScore = true;
					aniScore.text = MyinfoData.getTextContent(29);
					AniScore(true);
					aniBool = false;
				}
			}
			if (!showHighScore && MyinfoData.isLessThanScoreStructLenght(scoreLineIndex))
			{
				ScoreStruct scorestruct = MyinfoData.getScoreStruct(scoreLineIndex);
				if(x >= scorestruct.scoreLine && oneScore)
				{
					if (!_highScore)
					{
						aniScore.text = scorestruct.scoreLine.ToString();
						AniScore();
						oneScore = false;
					}
					PlayerData.setTimeSpeed(scorestruct.timeSpeed);
					scoreLineIndex++;
				}
			}
			scoreText.text = x.ToString();
		});
		PlayerData.Instance.diamond.Subscribe(x => { diamondCount.text = x.ToString(); }).AddTo(this);
		PlayerData.Instance.balls.Subscribe(x =>
		{
			if (ballText != null)
			{
				ballText.text = x.ToString();

			}
		}).AddTo(this);
    }

    void OnDestroy()
	{
		GameEvent.speedUp.RemoveListener(SpeedUp);
        GameEvent.deadAni.RemoveListener(DeadAniAction);
		GameEvent.evtGameCtrl.RemoveListener(GameType);
	}
	void Update()
	{
	  
	}

	/// <summary>
	/// Lets the banner be triggered from the component's context menu in the editor.
	/// </summary>
	[ContextMenu("line")]
	void AniScore(bool highScore=false)
	{
		if (_highScore)
		{
			return;
		}
		resetAniScore();
		if (highScore)
		{
			_highScore = true;
			VibratorCtrl.instance.playSound("新纪录");
		}
		else {
			VibratorCtrl.instance.playSound("分数点提示");
		}
		scoreLine_l.rectTransform.DOLocalMoveX(-124, 0.7f).SetUpdate(true);
		SscoreLine_R.rectTransform.DOLocalMoveX(124, 0.7f).SetUpdate(true);
		aniScore.rectTransform.DOScale(1, 0.7f).SetUpdate(true);
		aniScore.DOFade(1, 0.7f).SetUpdate(true);
		bg.DOFade(1, 0.7f).SetUpdate(true);
		StartCoroutine("AniScoreAfter");
	}
	IEnumerator AniScoreAfter()
	{
        
		// WaitForSeconds counts scaled time; at timeScale 2 this waits 2 scaled seconds, one real
		// second, in step with the unscaled tweens.
		yield return new WaitForSeconds(1*Time.timeScale);
        
		scoreLine_l.rectTransform.DOLocalMoveX(961, 0.5f).SetUpdate(true);
		SscoreLine_R.rectTransform.DOLocalMoveX(-961, 0.5f).SetUpdate(true);
		aniScore.DOFade(0, 0.7f).SetUpdate(true);
		// When the fade ends the lines go back to their start positions and both flags are set
		// again, which arms the next banner.
		bg.DOFade(0, 0.7f).SetUpdate(true).OnComplete(() => { scoreLine_l.rectTransform.localPosition = new Vector3(-961f, 65, 0); SscoreLine_R.rectTransform.localPosition = new Vector3(961f, -65, 0); oneScore = true;_highScore = false; });
	}

	/// <summary>
	/// Stopping the pending exit keeps an older banner's exit from cutting a new one short.
	/// </summary>
	private void resetAniScore()
	{
		StopCoroutine("AniScoreAfter");
		Color color = aniScore.color;
		color.a = 0;
		aniScore.color = color;
		scoreLine_l.rectTransform.localPosition = new Vector3(-961f, 65, 0);
		SscoreLine_R.rectTransform.localPosition = new Vector3(961f, -65, 0);
	}

	/// <summary>
	/// Ignored in mode 2. Enabling restarts the 10-second wait; disabling cancels it and restores
	/// normal time, the hidden icon and a paused blink.
	/// </summary>
	void SpeedUp(bool enable)
	{
		if (ChangeMode.mode == 2)
		{
			return;
		}
		if (enable)
		{
			StopCoroutine("Timer");
			StartCoroutine("Timer");

		}
		else if (!enable)
		{
			StopCoroutine("Timer");
			isSpeedUp = false;
			Time.timeScale = 1;
			speedImg.GetComponent<CanvasGroup>().alpha = 0;
			S_tweener.Pause();
		}

	}
	WaitForSeconds waitForSeconds = new WaitForSeconds(10.0f);

    /// <summary>
    /// The scale comes from a config string parsed with the invariant culture, so "1.5" reads the
    /// same on any device locale; a non-number throws FormatException.
    /// </summary>
    IEnumerator Timer()
	{
		yield return waitForSeconds;
		isSpeedUp = true;
		Time.timeScale = float.Parse(MyinfoData.getSpeedUpConfigure().scale, CultureInfo.InvariantCulture);
		speedImg.GetComponent<CanvasGroup>().alpha = 1;
		// The previous blink tween is killed before a new endless yoyo is made, so only one runs.
		S_tweener.Kill();
		S_tweener = speedImg.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
	}
	private void DeadAniAction(bool show, Vector3 position)
	{
		if (show)
		{
			// deadLineShown keeps repeated show or hide events from stacking yoyo tweens.
			if (!deadLineShown)
			{
				setPosition(position, deadLine.rectTransform);
				deadLine.GetComponent<CanvasGroup>().alpha = 1;
				D_tweener = deadLine.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
				deadLineShown = true;
			}
		}
		else
		{
			if (deadLineShown)
			{
				D_tweener.Pause();
				deadLine.GetComponent<CanvasGroup>().alpha = 0;
				deadLineShown = false;
			}
		}
	}

	/// <summary>
	/// World point to screen through Camera.main, then to a point in the canvas rect through
	/// canvas.worldCamera. That point is relative to the canvas pivot, which anchoredPosition
	/// matches when the element is anchored there.
	/// </summary>
	private void setPosition(Vector3 point, RectTransform rect)
	{
		Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(Camera.main, point), canvas.worldCamera, out pos);
		rect.anchoredPosition = pos;
	}

	/// <summary>
	/// init also restores normal time and hides the dead line; start and play reset the score, play
	/// also zeroes the clock and starts it. go restores the speed-up scale if it was active,
	/// otherwise 1, or the current time speed in mode 2.
	/// </summary>
	private void GameType(GameProcess type)
	{
		if (type == GameProcess.init)
		{
			Time.timeScale = 1f;
			deadLine.GetComponent<CanvasGroup>().alpha = 0;
			aniBool = true;
			setScore(0);
			timer = 0;
			D_tweener.Pause();
		}
		else if (type == GameProcess.start)
		{
			aniBool = true;
			setScore(0);
			timer = 0;
		}
		else if (type == GameProcess.play)
		{
			aniBool = true;
			setScore(0);
			timer = 0;
			hour = 0;
			minute = 0;
			second = 0;
			stateTime = true;
		}
		else if (type == GameProcess.gaming)
		{
			
		}
		else if (type == GameProcess.stop)
		{
			stateTime = false;


		}
		else if (type == GameProcess.go)
		{
			stateTime = true;

			if (isSpeedUp)
			{
				Time.timeScale = float.Parse(MyinfoData.getSpeedUpConfigure().scale, CultureInfo.InvariantCulture);
			}
			else
			{
				Time.timeScale = 1;
				if (ChangeMode.mode == 2)
				{
					Time.timeScale = PlayerData.Instance.currentTimeSpeed.Value;
				}
			}
		}
		else if (type == GameProcess.over)
		{
			stateTime = false;
		}
	}
}
