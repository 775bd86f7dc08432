/// <summary>
/// A box reward as BoxAnimaMoveCtrl reports it back to GenerateBall.
/// </summary>
public class BoxInfo
{
	public BoxTask boxTask;
	public int ballCount;
	public int score;
	public bool clearTopLine;
	public int maxLine;
}
