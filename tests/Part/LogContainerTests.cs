/*
 * Checks the two kinds of entry LogContainer keeps. A Logger error is stored with its tagged
 * message and the managed call stack taken at the call. An exception thrown from a component's
 * Update is stored with a stack parsed from the engine's trace.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class LogContainerTests
	{
		private class Failing : MonoBehaviour
		{
			private void Update()
			{
				// Destroying itself first means the component throws only in this frame, not in
				// later tests' frames.
				Destroy(gameObject);
				throw new ArgumentException("bad frame");
			}
		}

		[Fact]
		public void KeepsDebugLogsWithTheirCallStackAndEngineExceptionsWithTheirParsedStack()
		{
			LogContainer.Init();
			LogContainer.Clear();

			SM_Core.Logger.LogError("Net", "lost\nsecond line");
			var logged = Assert.Single(LogContainer.Items);
			Assert.Equal(LogType.Error, logged.LogType);
			Assert.Equal("[Net] lost\nsecond line", logged.Message);
			// The first frame captured is this test method, so logging's own frames are not kept.
			Assert.Equal(nameof(KeepsDebugLogsWithTheirCallStackAndEngineExceptionsWithTheirParsedStack), logged.CallStack[0].GetMethod().Name);
			Assert.StartsWith("[Net] lost" + Environment.NewLine + "LogContainerTests.KeepsDebugLogs", logged.ToString());

			LogContainer.Clear();
			new GameObject("Failing").AddComponent<Failing>();
			EngineHost.RunFrame();
			var exception = Assert.Single(LogContainer.Items);
			Assert.Equal(LogType.Exception, exception.LogType);
			Assert.Equal("ArgumentException: bad frame", exception.Message);
			Assert.EndsWith("LogContainerTests.cs", exception.CallStack[0].GetFileName());
			// Unlike the Logger entry, whose ToString goes on with stack frames, this entry prints
			// only its message and a newline.
			Assert.Equal("ArgumentException: bad frame" + Environment.NewLine, exception.ToString());
			LogContainer.Clear();
		}
	}
}
