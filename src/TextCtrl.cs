/*
 * Fills a UI Text from MyinfoData by id and keeps it in step with the reactive language and skin.
 * The text refreshes on each language change unless isAddBall is set, and the color switches to
 * blue or red for skins 1 and 2 unless color mode is off.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TextCtrl : MonoBehaviour
{
	public int id;

	public Text text;

	public bool hasTextColorMode = true;

	public Color blueColor;

	public Color redColor;

	public bool isAddBall;

	private void Awake()
	{
		if (text == null)
		{
			text = base.transform.GetComponent<Text>();
		}
	}

	private void Start()
	{
		if (!isAddBall)
		{
			setText(id);
			PlayerData.Instance.CurrentLanguage.Subscribe(delegate(Language language)
			{
				setText(id);
			}).AddTo(this);
		}
		setTextColor(PlayerData.Instance.gameSkin.Value);
		PlayerData.Instance.gameSkin.Subscribe(delegate(int x)
		{
			setTextColor(x);
		}).AddTo(this);
	}

	private void setTextColor(int x)
	{
		if (!hasTextColorMode)
		{
			return;
		}
		switch (x)
		{
		case 1:
			text.color = blueColor;
			break;
		case 2:
			text.color = redColor;
			break;
		}
	}

	private void Update()
	{
	}

	public void setText(int id)
	{
		text.text = MyinfoData.getTextContent(id);
	}

	public void setText(int id, string content)
	{
		string textContent = MyinfoData.getTextContent(id);
		// Every '&' in the looked-up text is replaced with content; for example, "Got & balls"
		// with "5" becomes "Got 5 balls".
		if (textContent.Contains("&"))
		{
			text.text = textContent.Replace("&", content);
		}
		else
		{
			text.text = textContent;
		}
	}

	public void setNoAds(int id)
	{
		text.enabled = false;
		text.text = MyinfoData.getTextContent(id);
		// Restarting the coroutine by name means a repeated call shows the new text for a fresh
		// second.
		StopCoroutine("waitsetDisAble");
		StartCoroutine("waitsetDisAble");
	}

	private IEnumerator waitsetDisAble()
	{
		text.enabled = true;
		yield return new WaitForSeconds(1f * Time.timeScale);
		text.enabled = false;
	}
}
