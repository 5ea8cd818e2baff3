/*
 * The host's side of the engine stand-in: what Unity's player loop and input do. RunFrame delivers
 * the messages posted from Java, then sends FixedUpdate, Update, LateUpdate and OnGUI to every live
 * MonoBehaviour; SetKey and Click feed the keys held and the buttons clicked; Drawn lists what the
 * last OnGUI drew; QuitRequested tells the host's loop that Application.Quit was called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly HashSet<KeyCode> sm_keysHeld = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> sm_keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<string> sm_clicks = new HashSet<string>();
		private static readonly ConcurrentQueue<Action> sm_messages = new ConcurrentQueue<Action>();

		public static bool QuitRequested { get; internal set; }

		public static List<string> Drawn { get; } = new List<string>();

		public static void SetKey(KeyCode key, bool held)
		{
			if (held && sm_keysHeld.Add(key))
			{
				sm_keysDown.Add(key);
			}
			else if (!held)
			{
				sm_keysHeld.Remove(key);
			}
		}

		/// <summary>The next frame's button drawn with this text reports a click.</summary>
		public static void Click(string buttonText)
		{
			sm_clicks.Add(buttonText);
		}

		public static void RunFrame()
		{
			Action posted;
			while (sm_messages.TryDequeue(out posted))
			{
				posted();
			}
			foreach (string message in new[] { "FixedUpdate", "Update", "LateUpdate" })
			{
				Send(message);
			}
			Drawn.Clear();
			Send("OnGUI");
			sm_keysDown.Clear();
			sm_clicks.Clear();
		}

		/// <summary>Runs on the next frame, as messages from Java reach the engine.</summary>
		internal static void Post(Action message)
		{
			sm_messages.Enqueue(message);
		}

		internal static bool DrawButton(string text)
		{
			Draw("Button", text);
			return sm_clicks.Remove(text);
		}

		internal static void Draw(string control, string text)
		{
			Drawn.Add(control + ": " + text);
		}

		private static void Send(string message)
		{
			foreach (var component in GameObject.sm_live.ToArray().SelectMany(go => go.Components.ToArray()))
			{
				if (component is MonoBehaviour && component.gameObject.Components.Contains(component))
				{
					Object.SendEngineMessage(component, message, null);
				}
			}
		}
	}
}
