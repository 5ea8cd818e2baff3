/*
 * Menu entry holding a list of child items; pressing it pushes itself onto the menu's stack so its
 * children are drawn.
 */
using System;
using System.Collections.Generic;

public class DebugSubMenu : DebugMenuItem
{
	private List<DebugMenuItem> m_elements = new List<DebugMenuItem>();

	public DebugSubMenu(IDebugMenu root)
		: base(root, string.Empty)
	{
		
	}
	
	public DebugSubMenu(IDebugMenu root, string name)
		: base(root, name)
	{
		
	}
	
	public void Add(DebugMenuItem item)
	{
		m_elements.Add (item);
		
		// A nested submenu gets a Back item appended at this point, so it lands after items added
		// to it earlier and before items added later.
		var subMenu = item as DebugSubMenu;
		if (subMenu != null)
		{
			subMenu.Add(new BackItem(m_parent));
		}
	}

	public void Add(string name, Action action)
	{
		var button = new ButtonItem(m_parent, name, action);
		Add(button);
	}

	public void Add(LabelItem.DataGetter dataGetter)
	{
		var label = new LabelItem(m_parent, dataGetter);
		Add(label);
	}
	
	public void Add(Func<string> name, Action action)
	{
		var button = new DynamicButtonItem(m_parent, name, action);
		Add(button);
	}
	
	public virtual void DrawElements(float height)
	{
		foreach (var item in m_elements)
		{
			item.Draw(height);
		}
	}
	
	protected override void OnAction()
	{
		m_parent.PushMenu(this);
	}
}
