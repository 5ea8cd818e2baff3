/// <summary>
/// Singleton&lt;T&gt; creates its T on first access, registers it with TickableManager, then calls
/// Init. FreeInstance deregisters it before calling DeInit and clears it, and assigning null to
/// Instance frees it the same way. SingletonManual&lt;T&gt; never creates anything: its Instance
/// stays null until a caller assigns one, and it never registers with TickableManager.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
	private static T sm_instance;
	public static void InitInstance()
	{
		if(sm_instance == null)
		{
			sm_instance = new T ();
			TickableManager.Register(sm_instance);
			sm_instance.Init ();		
		}
	}

	public static void FreeInstance()
	{
		if(sm_instance != null)
		{
			TickableManager.Deregister(sm_instance);
			sm_instance.DeInit ();
			sm_instance = null;
		}		
	}

	protected virtual void Init()
	{

	}

	protected virtual void DeInit()
	{
		
	}


	public static T Instance {
		get{ 
			if(sm_instance == null)
				InitInstance ();
			return sm_instance;
		}

		set{ 
			if(value == null)
				Singleton<T>.FreeInstance();
			else
			{
				// A non-null assignment is refused, because only the lazy getter creates the
				// instance.
				Assert.Throw("Use SingletonManual for this purpose");	
			}
		}
	}

	/// <summary>
	/// Returns the current instance without creating one, so it is null before first access and
	/// after FreeInstance.
	/// </summary>
	public static T TryInstance {
		get{ 
			return sm_instance;
		}
	}
}

public class SingletonManual<T> where T : class, new()
{
	private static T sm_instance;
	public static void FreeInstance()
	{		
		sm_instance = null;				
	}

	public static T Instance {
		get{ 
			return sm_instance;
		}
		set{ 
			if(value == null)
				SingletonManual<T>.FreeInstance();
			else
				sm_instance = value;
			
		}
	}

	public static T TryInstance {
		get{ 
			return sm_instance;
		}
	}
}
