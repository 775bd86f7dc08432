/*
 * Pops up a canvas group: Show acts only when the group is fully hidden, waits one frame, fades it
 * in, then fades it out after two seconds scaled by timeScale.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
public class RankInfo : MonoBehaviour
{
	public CanvasGroup cg;

	public static RankInfo instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public void Show()
	{
		if (cg.alpha == 0f)
		{
			StopCoroutine("waitRankInfo");
			StartCoroutine("waitRankInfo");
		}
	}

	private IEnumerator waitRankInfo()
	{
		yield return null;
		show();
		yield return new WaitForSeconds(2f * Time.timeScale);
		hide();
	}

	private void show()
	{
		cg.DOFade(1f, 0.5f);
	}

	private void hide()
	{
		cg.DOFade(0f, 0.5f);
	}
}
