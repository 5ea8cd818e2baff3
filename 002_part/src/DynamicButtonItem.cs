using System;

/// <summary>
/// Button whose label is read from a function at construction and again before every draw.
/// </summary>
public class DynamicButtonItem : ButtonItem
{
	readonly Func<string> m_nameGetter;

	public DynamicButtonItem(IDebugMenu root, Func<string> name, Action action)
		: base(root, name.Invoke(), action)
	{
		m_nameGetter = name;
	}

	public override void Draw(float height)
	{
		Name = m_nameGetter.Invoke();

		base.Draw(height);
	}
}
