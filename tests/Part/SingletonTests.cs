/*
 * Covers three singleton kinds and the tickable registry. Singleton is created on first Instance
 * access, SingletonGameObject is backed by a GameObject named after the type, and SingletonManual
 * holds whatever is assigned. Calls records Init, DeInit and tick callbacks so the tests can check
 * their order within a frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class SingletonTests
	{
		public static readonly List<string> Calls = new List<string>();

		public class Counter : Singleton<Counter>, ITickable
		{
			protected override void Init() { Calls.Add("Counter.Init"); }
			protected override void DeInit() { Calls.Add("Counter.DeInit"); }
			public void Tick() { Calls.Add("Counter.Tick"); }
		}

		public class Scene : SingletonGameObject<Scene>, IFixedTickable, ILateTickable
		{
			protected override void Init() { Calls.Add("Scene.Init"); }
			protected override void DeInit() { Calls.Add("Scene.DeInit"); }
			public void FixedTick() { Calls.Add("Scene.FixedTick"); }
			public void LateTick() { Calls.Add("Scene.LateTick"); }
		}

		private class Leaving : ITickable
		{
			private readonly string m_name;
			public Leaving(string name) { m_name = name; }
			public void Tick()
			{
				Calls.Add(m_name);
				// B leaves while the manager is still ticking, and the test checks that C still
				// ticks in the same frame.
				if (m_name == "B") TickableManager.Deregister(this);
			}
		}

		[Fact]
		public void SingletonsAreCreatedOnceTickedAndReleased()
		{
			Calls.Clear();
			var counter = Counter.Instance;
			Assert.Same(counter, Counter.Instance);
			var scene = Scene.Instance;
			Assert.Same(scene, Scene.Instance);
			Assert.Same(scene.gameObject, GameObject.Find("Scene"));

			EngineHost.RunFrame();
			// The inits come first, then FixedTick, Tick and LateTick within the one frame.
			Assert.Equal(new[] { "Counter.Init", "Scene.Init", "Scene.FixedTick", "Counter.Tick", "Scene.LateTick" }, Calls);

			Calls.Clear();
			// Assigning null releases Counter and destroying the GameObject releases Scene, and
			// both DeInits show after the frame.
			Counter.Instance = null;
			Object.Destroy(scene.gameObject);
			EngineHost.RunFrame();
			Assert.Equal(new[] { "Counter.DeInit", "Scene.DeInit" }, Calls);
			Assert.Null(Counter.TryInstance);
			Assert.Null(Scene.TryInstance);
			Assert.Null(GameObject.Find("Scene"));
		}

		[Fact]
		public void AssigningASingletonIsRefusedButASingletonManualTakesIt()
		{
			var first = Counter.Instance;
			// A non-null assignment over a live instance is ignored. FreeInstance then releases it
			// so later tests start fresh.
			Counter.Instance = new Counter();
			Assert.Same(first, Counter.Instance);
			Counter.FreeInstance();

			// SingletonManual starts null and takes any assigned value, null included.
			Assert.Null(SingletonManual<List<int>>.Instance);
			var list = new List<int>();
			SingletonManual<List<int>>.Instance = list;
			Assert.Same(list, SingletonManual<List<int>>.TryInstance);
			SingletonManual<List<int>>.Instance = null;
			Assert.Null(SingletonManual<List<int>>.Instance);
		}

		[Fact]
		public void ATickableLeavingMidTickSkipsNoOther()
		{
			Calls.Clear();
			var a = new Leaving("A");
			var b = new Leaving("B");
			var c = new Leaving("C");
			TickableManager.Register(a);
			TickableManager.Register(b);
			TickableManager.Register(c);

			EngineHost.RunFrame();
			EngineHost.RunFrame();
			TickableManager.Deregister(a);
			TickableManager.Deregister(c);

			// The first frame ticks A, B and C, and B leaves; the second ticks only A and C. Both
			// are then deregistered so later frames don't tick them.
			Assert.Equal(new[] { "A", "B", "C", "A", "C" }, Calls);
		}
	}
}
