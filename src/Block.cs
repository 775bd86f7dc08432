using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A block or a box on the board. Its count comes from the turn and the balls in play; a ball's
/// contact takes its attack off, and every point taken off goes to the score. At 0 a block leaves
/// GenerateBall.gameObj for dieBlock (it fades at the next shift) and a box for dieBoxList (it gives
/// its reward through GenerateBall.clearBox).
/// </summary>
public class Block : MonoBehaviour
{
	public static List<Block> dieBlock = new List<Block>();
	public static List<Block> dieBoxList = new List<Block>();
	/// <summary>
	/// Boxes on the board that are not broken; a new box is placed only while there is none.
	/// </summary>
	public static int boxCount = 0;
	public static bool stauts = false;

	/// <summary>
	/// The label that shows the count.
	/// </summary>
	public Text times;
	public int index;
	public BlockType type;
	public BoxType boxType;

	private int count;
	private int addBallCount;
	private int reduceScore;
	private bool countedBox;

	void Awake()
	{
		gameObject.layer = LayerCtrl.Instance.brickLayer;
	}

	public void init(BlockType type, int addBallCount, int reduceScore)
	{
		this.type = type;
		this.addBallCount = addBallCount;
		this.reduceScore = reduceScore;
		count = GenerateBall.turnCount + Random.Range(0, Ball.Balls.Count + 1);
		if (type == BlockType.box)
		{
			boxCount++;
			countedBox = true;
		}
		// A pooled block may come back faded out.
		Color color = times.color;
		color.a = 1;
		times.color = color;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		color = sr.color;
		color.a = 1;
		sr.color = color;
		times.text = count.ToString();
	}

	void OnDisable()
	{
		if (countedBox)
		{
			boxCount--;
			countedBox = false;
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		Ball ball = collision.gameObject.GetComponent<Ball>();
		if (ball != null && ball.getMyLayer() == LayerCtrl.Instance.ballLayer)
		{
			ReduceScore(ball.attack);
		}
	}

	public void ReduceScore(int score)
	{
		if (count <= 0)
		{
			return;
		}
		int taken = Mathf.Min(score, count);
		count -= taken;
		times.text = count.ToString();
		GameUI.addScore(taken);
		if (count > 0)
		{
			return;
		}
		GenerateBall.gameObj.Remove(gameObject);
		if (type == BlockType.box)
		{
			dieBoxList.Add(this);
			boxCount--;
			countedBox = false;
		}
		else
		{
			dieBlock.Add(this);
		}
	}

	public int getCount()
	{
		return count;
	}

	public void getBoxInfo(out int ballCount, out int score)
	{
		ballCount = addBallCount;
		score = reduceScore;
	}
}
