/*
 * Shows the stored turbo high score and colours its badge by skin, following both values through
 * subscriptions that end with this object.
 */
using DG.Tweening; 
using DoozyUI; 
using UnityEngine; 
using UnityEngine.UI; 
using UniRx; 

public class HighScorUICtrl : MonoBehaviour 
{ 
	public Image highImg;
	public Sprite blueScore,redScore;
	public Text highText;
	public Color blueColor, redColor;

	void Awake()
	{
	  
	}

	void Start()
	{
		init(PlayerData.Instance.gameSkin.Value);
		setHighText(PlayerData.Instance.turboHighScore.Value);

		PlayerData.Instance.gameSkin.Subscribe(x => { init(x); }).AddTo(this);
		PlayerData.Instance.turboHighScore.Subscribe(x => { setHighText(x); }).AddTo(this);

	}

	void Update()
	{
		
	}
	void OnDestroy()
	{

	}

	/// <summary>
	/// Skin 1 sets the blue sprite and colour, skin 2 the red; other values leave both unchanged.
	/// </summary>
	private void init(int type)
	{
		if (type == 1)
		{
			highImg.sprite = blueScore;
			highText.color = blueColor;
		}
		else if (type == 2)
		{
			highImg.sprite = redScore;
			highText.color = redColor;
		}
	}
	private void setHighText(int x)
	{
		highText.text = x.ToString();
	}
}
