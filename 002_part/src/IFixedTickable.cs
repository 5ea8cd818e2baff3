/// <summary>
/// Ticked by TickableManager once a physics step, from Unity's FixedUpdate.
/// </summary>
public interface IFixedTickable
{
	void FixedTick();
}
