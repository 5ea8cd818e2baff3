/*
 * Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
 * MonoBehaviour, Transform): live objects in one list, components created with their Awake run,
 * engine messages (Awake, Update, OnGUI, OnDestroy...) found by name on private methods too.
 * An exception thrown by a message is logged as the engine does, not passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>The stand-in loads no scenes, so every object already outlives scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static void Destroy(Object obj)
		{
			var gameObject = obj as GameObject;
			if (gameObject != null)
			{
				foreach (var component in gameObject.Components.ToArray())
				{
					Destroy(component);
				}
				GameObject.sm_live.Remove(gameObject);
				return;
			}

			var comp = obj as Component;
			if (comp != null && comp.gameObject.Components.Remove(comp))
			{
				SendEngineMessage(comp, "OnDestroy", null);
			}
		}

		internal static bool SendEngineMessage(Component target, string methodName, object value)
		{
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if (method == null)
				{
					continue;
				}

				try
				{
					method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
				}
				catch (TargetInvocationException ex)
				{
					Debug.LogException(ex.InnerException);
				}
				return true;
			}
			return false;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
	}

	public class Transform : Component
	{
		public Transform parent { get; set; }
	}

	public class MonoBehaviour : Component
	{
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> sm_live = new List<GameObject>();

		internal readonly List<Component> Components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Components.Add(transform);
			sm_live.Add(this);
		}

		public Transform transform { get; private set; }

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			Components.Add(component);
			SendEngineMessage(component, "Awake", null);
			return component;
		}

		public static GameObject Find(string name)
		{
			return sm_live.FirstOrDefault(go => go.name == name);
		}

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var component in Components.ToArray())
			{
				received |= SendEngineMessage(component, methodName, value);
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
