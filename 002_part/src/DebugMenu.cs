/*
 * On-screen debug menu singleton drawn with Unity's immediate-mode GUI. Each OnGUI pass checks a
 * toggle button and the Alt+D hotkey and, while the menu is enabled, draws the items of the
 * submenu on top of a stack inside a scroll area. Items push and pop that stack, and toggling
 * resets it to the root built in Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugMenu<T> : SingletonGameObject<T>, IDebugMenu where T : SingletonGameObject<T>, new()
{
	[SerializeField]
	private bool m_hideButton = false;
	
	protected DebugSubMenu m_root;
	private Stack<DebugSubMenu> m_menustack = new Stack<DebugSubMenu>();
	private bool m_enabled;

	[SerializeField]
	private Vector2 m_position = Vector2.zero;
	
	[SerializeField]
	private Vector2 m_size = Vector2.one;
	
	private Vector2 m_scrollPosition;
	Rect m_rectD = new Rect(0, 0, 0, 0);
	Rect m_rectBckg = new Rect(0, 0, 0, 0);
	Rect m_rectArea = new Rect(0, 0, 0, 0);

	private bool m_isHotkeyDown = false;
	
	public static new void InitInstance()
	{
		SingletonGameObject<T>.InitInstance();
	}
	
	public void Enable()
	{
		m_enabled = true;
	}
	
	public void Disable()
	{
		m_enabled = false;
	}
	
	public void PushMenu(DebugSubMenu menu)
	{
		m_menustack.Push(menu);
	}
	
	public void PopMenu()
	{
		m_menustack.Pop();
	}
	
	protected override void Init()
	{
		base.Init();
		m_root = new DebugSubMenu(this);

		CalcRects();
		
		PushMenu(m_root);
	}

	private void CalcRects()
	{
		// Positions and sizes are percentages of the screen: on 1920x1080, an m_size of (5, 5)
		// gives a 96x54 pixel toggle button.
		float meter = Screen.width / 100f;
		float meter2 = Screen.height / 100f;
		
		m_rectD.Set(m_position.x * meter, m_position.y * meter2, m_size.x * meter, m_size.y * meter2);
		// The background fills the left half; the scroll area spans 1–49% across and 3–98% down.
		m_rectBckg.Set(0f * meter, 0f * meter2, 50f * meter, 100f * meter2);
		m_rectArea.Set(1f * meter, 3f * meter2, 48f * meter, 95f * meter2);	
	}
	
	protected bool CheckEnabled()
	{
		bool isPressing;
		if (m_hideButton)
		{
            isPressing = GUI.Button(m_rectD, string.Empty, GUIStyle.none);
		}
		else
		{
            isPressing = GUI.Button(m_rectD, "D");
		}
		
		bool isHotkeyDown = Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.D);
		// The hotkey counts only on the frame it goes from up to down, so holding the keys does
		// not toggle repeatedly.
		if (!m_isHotkeyDown && isHotkeyDown)
		{
			isPressing = isHotkeyDown;
		}
		
		m_isHotkeyDown = isHotkeyDown;
		
		if (isPressing)
		{
			m_enabled = !m_enabled;
			
			// Both opening and closing reset navigation to the root menu.
			m_menustack.Clear();
			
			PushMenu(m_root);
		}
		
		return m_enabled;
	}
	
	protected virtual void OnGUI()
	{
		GUI.depth = 0;
		
		if (CheckEnabled())
		{
			DrawMenu();
		}
	}
	
	protected void DrawMenu()
	{
		DrawBackground("Debug Menu");
		BeginDrawArea();
		DrawElements();
		EndDrawArea();
	}
	
	private void DrawBackground(string name)
	{
		GUI.Box(m_rectBckg, name);
	}

	private void BeginDrawArea()
	{
		float meter = Screen.width / 100f;
		// Scrollbar widths are set on the shared GUI skin: vertical ones to 5% of screen width,
		// horizontal ones to zero.
		GUI.skin.verticalScrollbar.fixedWidth = 5f * meter;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 5f * meter;

		GUI.skin.horizontalScrollbar.fixedWidth = 0f;
        GUI.skin.horizontalScrollbarThumb.fixedWidth = 0f;

		GUILayout.BeginArea(m_rectArea);
		m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition);
	}
	
	private void EndDrawArea()
	{
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}
	
	public void DrawElements()
	{
		var iy = Screen.height / 100.0f;
		// Each item is 10% of screen height tall, e.g. 108 pixels on a 1080-pixel screen.
		m_menustack.Peek().DrawElements(10f * iy);
	}
	
	protected void OnResolutionChange(int widht, int height)
	{
		CalcRects();
	}

	protected void BuildExit()
	{
		var exitButton = new ButtonItem(this, "Exit", Application.Quit);
		m_root.Add(exitButton);
	}
}
