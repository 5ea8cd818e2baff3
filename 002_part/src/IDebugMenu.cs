/// <summary>
/// The menu that debug menu items open sub-menus in and go back from.
/// </summary>
public interface IDebugMenu
{
	void PushMenu(DebugSubMenu menu);
	void PopMenu();
}
