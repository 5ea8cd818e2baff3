using System;

/// <summary>
/// Menu button that runs a caller-supplied action each time it is pressed.
/// </summary>
public class ButtonItem : DebugMenuItem
{
	private Action m_action;

	public ButtonItem(IDebugMenu root, string name, Action action)
		: base(root, name)
	{
		m_action = action;
	}

	protected override void OnAction()
	{
		m_action.SafeInvoke();
	}
}
