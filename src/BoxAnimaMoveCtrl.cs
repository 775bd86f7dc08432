using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A broken box's reward flying to the target. A small window pays at once; a big one pays when its
/// rewarded video is watched, else it answers noThanks. Then it goes back to the pool.
/// </summary>
public class BoxAnimaMoveCtrl : MonoBehaviour
{
	private BoxInfo info;
	private BoxType boxType;

	public void moveTarget(int ballCount, int score, bool clearTop, int maxLine, Vector3 target, BoxType boxType)
	{
		info = new BoxInfo { boxTask = BoxTask.complete, ballCount = ballCount, score = score, clearTopLine = clearTop, maxLine = maxLine };
		this.boxType = boxType;
		transform.DOMoveX(target.x, 0.5f);
		transform.DOMoveY(target.y, 0.5f).OnComplete(arrived);
	}

	void arrived()
	{
		if (boxType == BoxType.big && AdMgr.Instance.IsRewardVideoAdLoaded)
		{
			AdMgr.Instance.ShowRewardVideoAd(RewardType.none, (type, watched) =>
			{
				if (watched)
				{
					PlayerData.Instance.setBoxVideoCount(1);
				}
				else
				{
					info.boxTask = BoxTask.noThanks;
				}
				answer();
			});
			return;
		}
		if (boxType == BoxType.big)
		{
			info.boxTask = BoxTask.noThanks;
		}
		answer();
	}

	void answer()
	{
		PoolManager.Pools["p"].Despawn(transform);
		GenerateBall.evtBox.Invoke(info);
	}
}
