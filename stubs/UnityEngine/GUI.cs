/*
 * Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle) and Input.
 * Nothing is rendered: each control drawn in a frame's OnGUI is written to EngineHost.Drawn, a
 * button returns true when the host clicked a button of that text, and keys are the ones the host
 * holds (EngineHost.SetKey).
 */
namespace UnityEngine
{
	public class GUIStyle
	{
		public static GUIStyle none { get; } = new GUIStyle();

		public float fixedWidth { get; set; }
	}

	public class GUISkin
	{
		public GUIStyle verticalScrollbar { get; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; } = new GUIStyle();
		public GUIStyle horizontalScrollbar { get; } = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static int depth { get; set; }

		public static GUISkin skin { get; } = new GUISkin();

		public static bool Button(Rect position, string text)
		{
			return EngineHost.DrawButton(text);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return EngineHost.DrawButton(text);
		}

		public static void Box(Rect position, string text)
		{
			EngineHost.Draw("Box", text);
		}

		public static void Label(Rect position, string text)
		{
			EngineHost.Draw("Label", text);
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return EngineHost.DrawButton(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			EngineHost.Draw("Label", text);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}
	}

	public enum KeyCode
	{
		None = 0,
		D = 100,
		LeftAlt = 308,
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key)
		{
			return EngineHost.sm_keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.sm_keysDown.Contains(key);
		}
	}
}
