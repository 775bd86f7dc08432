using UnityEngine;

/// <summary>
/// Board geometry. New rows appear on the spawn row (line 1) and rise one line a turn; topLine (8) is
/// the last line, and a block above it ends the run. Rows of 5 sit between the columns of rows of 6.
/// Positions are exact binary fractions, so lines compare equal after the rows have risen.
/// </summary>
public static class GetBlockPosition
{
	/// <summary>
	/// Row spacing, also the column spacing.
	/// </summary>
	public static float height = 1f;

	/// <summary>
	/// y of line 1, the spawn row.
	/// </summary>
	static float spawnY = -4.75f;

	public static int topLine = 8;

	/// <summary>
	/// A board whose highest block is above this line is in danger.
	/// </summary>
	public static int deathLine = 5;

	/// <summary>
	/// The two highest lines of a board out of danger, whose blocks a box may clear.
	/// </summary>
	public static int line7 = 4;
	public static int line8 = 5;

	/// <summary>
	/// Lines where a box takes points off the blocks instead of giving balls.
	/// </summary>
	public static int xMin = 7;
	public static int xMax = 8;

	public static float smallBoxBallChance = 0.3f;
	public static float smallBoxBallAddValueChance = 0.1f;

	/// <summary>
	/// Position of column 1..count on the spawn row.
	/// </summary>
	public static Vector2 GetTypeLenth(int column, int count)
	{
		return new Vector2((column - (count + 1) / 2f) * height, spawnY);
	}

	public static int getMaxLine(float y)
	{
		return (int)System.Math.Round((y - spawnY) / height) + 1;
	}

	public static float getTopY(int line)
	{
		return spawnY + (line - 1) * height;
	}

	public static bool getCurrentLine(float y, int line)
	{
		return getMaxLine(y) == line;
	}
}
