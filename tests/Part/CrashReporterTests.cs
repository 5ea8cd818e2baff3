/*
 * Runs the assembly as a child process whose component throws in Update, then checks that exactly
 * one crash report holding the exception text is left in a fresh temp folder. A reporter is then
 * pointed at that folder, and two scans must send the report only once and leave an "_sended"
 * copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class CrashReporterTests
	{
		/// <summary>
		/// Records paths instead of sending them, then marks them, so that the second scan finds
		/// nothing new.
		/// </summary>
		public class SendingReporter : CrashReporter
		{
			public readonly List<string> Sent = new List<string>();

			protected override void SendCrashLogs(List<string> logPathes)
			{
				Sent.AddRange(logPathes);
				// Without this mark, the second CheckForNewCrashLogs would send the same report
				// again and Sent would hold it twice.
				MarkCrashLogsAsSended(logPathes);
			}
		}

		[Fact]
		public void AnEngineExceptionWritesACrashReportAndEndsTheProcessThenItIsSentOnce()
		{
			string folder = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			using (var child = Program.StartChild("crash", folder))
			{
				Assert.True(child.WaitForExit(60000));
				// Main returns 0 after its frame, so a non-zero code shows the exception ended the
				// process first.
				Assert.NotEqual(0, child.ExitCode);
			}

			string report = Assert.Single(Directory.GetFiles(folder, "crash_report_*.txt"));
			string text = File.ReadAllText(report);
			Assert.Contains("InvalidOperationException: boom in Update", text);
			Assert.Contains("Exception at", text);

			// The child wrote its report under this path, so the reporter must scan the same
			// folder.
			Application.persistentDataPath = folder;
			var reporter = new GameObject("Reporter").AddComponent<SendingReporter>();
			reporter.CheckForNewCrashLogs();
			reporter.CheckForNewCrashLogs();
			Assert.Equal(new[] { report }, reporter.Sent);
			Assert.True(File.Exists(report.Replace(".txt", "_sended.txt")));
			UnityEngine.Object.Destroy(reporter.gameObject);
		}
	}
}
