/// <summary>
/// The two kinds of board object a Block can be.
/// </summary>
public enum BlockType
{
	block,
	box
}
