/// <summary>
/// Menu entry that, when pressed, pops the current submenu off its menu's stack.
/// </summary>
public class BackItem : DebugMenuItem 
{
	public BackItem(IDebugMenu root)
		: base(root, "Back")
	{}
	
	public BackItem(IDebugMenu root, string name)
		: base(root, name)
	{}
	
	protected override void OnAction()
	{
		m_parent.PopMenu();
	}
}
