/// <summary>
/// Physics layers of balls, walls and bricks. Layer 16 is the layer of props.
/// </summary>
public class LayerCtrl
{
	public static readonly LayerCtrl Instance = new LayerCtrl();

	public int ballLayer = 8;
	public int revertballLayer = 9;
	public int revertBallSelfCollideLayer = 10;
	public int selectedProjectBallLayer = 11;
	public int ballFireLayer = 12;
	public int waitShootballLayer = 13;
	public int bounceWallLayer = 14;
	public int brickLayer = 15;
}
