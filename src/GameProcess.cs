/// <summary>
/// Steps of a run, raised on GameEvent.evtGameCtrl: home, init (back to the home screen, the board is
/// rebuilt), start, restart, play (the start tap), gaming, stop, go (play goes on) and over.
/// </summary>
public enum GameProcess
{
	home,
	init,
	start,
	restart,
	play,
	gaming,
	stop,
	go,
	over
}
