using System;
using UnityEngine;

/// <summary>
/// Read-only entry that shows text fetched from a getter on every draw; it draws no button, so it
/// never triggers an action.
/// </summary>
public class LabelItem : DebugMenuItem
{
	public delegate string DataGetter();
	readonly DataGetter m_dataGetter;

	public LabelItem(IDebugMenu root, DataGetter dataGetter)
		: base(root, String.Empty)
	{
		m_dataGetter = dataGetter;
	}
	
	public override void Draw(float height)
	{
		GUILayout.Label(m_dataGetter.Invoke());
	}
	
	protected override void OnAction()
	{
		
	}
}
