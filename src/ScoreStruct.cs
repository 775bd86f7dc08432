/// <summary>
/// A score milestone and the time speed it sets once the score reaches it.
/// </summary>
public class ScoreStruct
{
    public int scoreLine;
    public float timeSpeed;
}
