using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// The projector at the top. A turn: setShooting sets every waiting ball to ballFireLayer, Ball hides
/// it and hands it back here, and the projector fires the queued balls one by one downward. A ball in
/// play that falls below the field comes back here and waits; when every ball waits during a run the
/// rows shift (GenerateBall.canMove), and at home the start tap is ready (canShoot).
/// </summary>
public class BallProjector : MonoBehaviour
{
	public static BallProjector Instance;

	/// <summary>
	/// True while the home screen is ready for the start tap.
	/// </summary>
	public static bool canShoot = false;

	/// <summary>
	/// Where the balls wait and are fired from.
	/// </summary>
	public Transform projectTrans;

	/// <summary>
	/// A ball below this height has left the field.
	/// </summary>
	public float bottomY = -6f;

	/// <summary>
	/// Scaled seconds between two shots.
	/// </summary>
	public float interval = 0.1f;

	/// <summary>
	/// True from the start tap (or a revive) to the end of the run.
	/// </summary>
	public bool running;

	/// <summary>
	/// True from the start tap to going home; a resume (go) before the start tap fires nothing.
	/// </summary>
	private bool inRun;

	private Queue<Ball> waitForProject = new Queue<Ball>();
	private float fireTime;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		GameEvent.evtGameCtrl.AddListener(GameType);
	}

	void OnDestroy()
	{
		GameEvent.evtGameCtrl.RemoveListener(GameType);
		Instance = null;
	}

	void GameType(GameProcess type)
	{
		switch (type)
		{
			case GameProcess.play:
			case GameProcess.go:
				if (type == GameProcess.go && !inRun)
				{
					break;
				}
				inRun = true;
				running = true;
				setShooting();
				break;
			case GameProcess.over:
				running = false;
				break;
			case GameProcess.init:
				inRun = false;
				running = false;
				canShoot = false;
				waitForProject.Clear();
				break;
		}
	}

	void Update()
	{
		foreach (Ball ball in Ball.Balls.ToArray())
		{
			int layer = ball.getMyLayer();
			if (ball.transform.position.y < bottomY && (layer == LayerCtrl.Instance.ballLayer || layer == LayerCtrl.Instance.selectedProjectBallLayer))
			{
				takeIn(ball);
			}
		}
		fireTime -= Time.deltaTime;
		if (waitForProject.Count > 0 && fireTime <= 0)
		{
			fire(waitForProject.Dequeue());
			fireTime = interval;
		}
	}

	public void AddWaitForProjectBall(Ball ball)
	{
		waitForProject.Enqueue(ball);
	}

	/// <summary>
	/// Starts a turn. Does nothing while any ball is out, so no ball is fired twice in a turn.
	/// </summary>
	public void setShooting()
	{
		if (Ball.Balls.Count == 0 || !allWaiting())
		{
			return;
		}
		if (ChangeMode.mode == 2)
		{
			// The rise between turns runs at 1; a mode 2 turn runs at the player's current speed.
			Time.timeScale = PlayerData.Instance.currentTimeSpeed.Value;
		}
		foreach (Ball ball in Ball.Balls.ToArray())
		{
			ball.setMyLayer(LayerCtrl.Instance.ballFireLayer);
		}
		GameUI.Instance.showReload(Ball.Balls.Count * interval);
		GameEvent.speedUp.Invoke(true);
	}

	/// <summary>
	/// Takes in the balls that BeginUI dropped.
	/// </summary>
	public void resetBallCount(bool takeInDropped)
	{
		foreach (Ball ball in Ball.Balls.ToArray())
		{
			if (takeInDropped && ball.getMyLayer() == LayerCtrl.Instance.selectedProjectBallLayer)
			{
				takeIn(ball);
			}
		}
	}

	void fire(Ball ball)
	{
		if (!ball.gameObject.activeSelf)
		{
			return;
		}
		ball.transform.position = projectTrans.position;
		ball.rigid.simulated = true;
		ball.rigid.gravityScale = 0;
		ball.setMyLayer(LayerCtrl.Instance.ballLayer);
		ball.rigid.velocity = Vector2.down * float.Parse(MyinfoData.getBallConfigure().beginVelocity, CultureInfo.InvariantCulture) * Ball.gravityScale;
	}

	void takeIn(Ball ball)
	{
		ball.setMyLayer(LayerCtrl.Instance.revertballLayer);
		ball.rigid.velocity = Vector2.zero;
		ball.rigid.simulated = false;
		ball.transform.position = projectTrans.position;
		ball.setMyLayer(LayerCtrl.Instance.waitShootballLayer);
		if (!allWaiting())
		{
			return;
		}
		if (running)
		{
			GenerateBall.canMove = true;
		}
		else
		{
			canShoot = true;
		}
	}

	bool allWaiting()
	{
		foreach (Ball ball in Ball.Balls)
		{
			if (ball.getMyLayer() != LayerCtrl.Instance.waitShootballLayer)
			{
				return false;
			}
		}
		return true;
	}
}
