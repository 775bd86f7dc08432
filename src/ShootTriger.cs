using System.Collections;
using UnityEngine;

/// <summary>
/// After the rows have risen in a run: a block above the top line ends the run, else broken boxes
/// give their rewards, else the next turn is fired.
/// </summary>
public class ShootTriger : MonoBehaviour
{
	/// <summary>
	/// Set by GenerateBall when shooting may start again.
	/// </summary>
	public static bool _boolWait = false;

	void Update()
	{
		if (_boolWait)
		{
			_boolWait = false;
			if (BallProjector.Instance.running)
			{
				StartCoroutine(afterRise());
			}
		}
	}

	IEnumerator afterRise()
	{
		// The rows take 0.2 s to rise.
		yield return new WaitForSeconds(0.3f);
		foreach (GameObject go in GenerateBall.gameObj)
		{
			if (go.GetComponent<Block>() != null && GetBlockPosition.getMaxLine(go.transform.position.y) > GetBlockPosition.topLine)
			{
				GameEvent.evtGameCtrl.Invoke(GameProcess.over);
				UIEvent.evtUICtrl.Invoke(UIProcess.over);
				yield break;
			}
		}
		if (Block.dieBoxList.Count > 0)
		{
			GenerateBall.instance.clearBox();
		}
		else
		{
			BallProjector.Instance.setShooting();
		}
	}
}
