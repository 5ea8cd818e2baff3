using UnityEngine;

/// <summary>
/// SingletonGameObject&lt;T&gt; creates its T on first access as the component of a new game object
/// named after T, registers it with TickableManager, then calls Init. When the engine destroys it,
/// it deregisters, calls DeInit and clears the instance, so the next access creates a new one.
/// </summary>
public class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>, new()
{
	protected static T sm_instance;

	public static void InitInstance()
	{
		if (sm_instance == null)
		{
			var gameObject = new GameObject(typeof(T).Name);
			DontDestroyOnLoad(gameObject);
			sm_instance = gameObject.AddComponent<T>();
			TickableManager.Register(sm_instance);
			sm_instance.Init();
		}
	}

	public static T Instance {
		get {
			if (sm_instance == null)
				InitInstance();
			return sm_instance;
		}
	}

	public static T TryInstance {
		get {
			return sm_instance;
		}
	}

	protected virtual void Init()
	{

	}

	protected virtual void DeInit()
	{

	}

	private void OnDestroy()
	{
		if (sm_instance == this)
		{
			TickableManager.Deregister(sm_instance);
			sm_instance.DeInit();
			sm_instance = null;
		}
	}
}
