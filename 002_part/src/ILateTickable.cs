/// <summary>
/// Ticked by TickableManager once a frame after every Tick, from Unity's LateUpdate.
/// </summary>
public interface ILateTickable
{
	void LateTick();
}
