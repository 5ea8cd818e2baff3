/// <summary>
/// Ticked by TickableManager once a frame, from Unity's Update.
/// </summary>
public interface ITickable
{
	void Tick();
}
