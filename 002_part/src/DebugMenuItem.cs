using UnityEngine;

/// <summary>
/// Base menu entry drawn as a labelled GUILayout button of the given height; a click calls
/// OnAction, which subclasses override.
/// </summary>
public class DebugMenuItem 
{
	private string m_name;
	protected IDebugMenu m_parent;
	
	public DebugMenuItem(IDebugMenu root, string name)
	{
		m_parent = root;
		m_name = name;
	}
	
	public virtual void Draw(float height)
	{
		if (GUILayout.Button(m_name, GUILayout.Height(height)))
		{
			OnAction();
		}
	}
	
	protected virtual void OnAction()
	{
		
	}

	public string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
}
