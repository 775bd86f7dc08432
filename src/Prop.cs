using PathologicalGames;
using UnityEngine;

/// <summary>
/// A prop on the board (GenerateBall.PropPerfab): a ball in play touching it adds one ball there,
/// and the prop leaves the board.
/// </summary>
public class Prop : MonoBehaviour
{
	void Awake()
	{
		gameObject.layer = 16;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Ball ball = other.GetComponent<Ball>();
		if (ball == null || ball.getMyLayer() != LayerCtrl.Instance.ballLayer || !GenerateBall.gameObj.Contains(gameObject))
		{
			return;
		}
		if (Ball.isOK())
		{
			Ball added = PoolManager.Pools["p"].Spawn(GenerateBall.instance.BallPerfab, transform.position, Quaternion.identity).GetComponent<Ball>();
			added.rigid.velocity = Vector2.zero;
			added.rigid.gravityScale = Ball.gravityScale;
		}
		GenerateBall.gameObj.Remove(gameObject);
		PoolManager.Pools["p"].Despawn(transform);
	}
}
