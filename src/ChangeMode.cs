/// <summary>
/// Game mode: 1 speeds a turn up after 10 s, 2 (the default) speeds up at score milestones.
/// </summary>
public static class ChangeMode
{
	public static int mode = 2;
}
