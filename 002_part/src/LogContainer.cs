/*
 * Collects log entries into one static list and raises EventItemAdded after each addition. Entries
 * come from two sources: Debug.EventLog, whose call stack is captured live and filtered, and
 * UnityLogHandler.EventLog, whose text stack trace is parsed into file and line frames. The static
 * constructor wires both handlers, so nothing is captured until the class is first touched. Item
 * holds one entry, and its ToString gives a short summary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class LogContainer {
	public static Action<Item> EventItemAdded;

	public static bool DisableCallStack { get; set; }

	public static List<Item> Items { get; private set; }

	static LogContainer() {
		Items = new List<Item>();
		Debug.EventLog += OnLog;
		UnityLogHandler.EventLog += OnInternalLog;				
	}

	/// <summary>
	/// The empty body only forces the static constructor to run, which creates Items and subscribes
	/// both handlers.
	/// </summary>
	public static void Init() {}

	private static void OnLog(string message, UnityEngine.Object context, LogType logType) {
		if (DisableCallStack) {
			AddLog(new Item(new List<StackFrame>(0), message, context, logType));
			return;
		}

		// Skipping one frame drops OnLog itself, and passing true asks for file and line
		// information.
		var stackTrace = new StackTrace(1, true);
		var stackFrames = new List<StackFrame>(stackTrace.FrameCount);
		for (int i = 0; i < stackTrace.FrameCount; i++) {
			var sf = stackTrace.GetFrame(i);
			// Frames from DebuggerStepThrough methods, such as the SafeInvoke helpers, and from
			// mscorlib are left out. This makes the first kept frame the code that actually
			// logged.
			if (sf.GetMethod().IsDefined(typeof(DebuggerStepThroughAttribute), inherit: false)) {
				continue;
			}
			if (sf.GetMethod().Module.Assembly.GetName().Name == "mscorlib") {
				continue;
			}
			
			stackFrames.Add(sf);
		}
		AddLog(new Item(stackFrames, message, context, logType));
	}

	private static void OnInternalLog(string message, string stackTraceMessage, LogType type) {
		// Only Exception and Assert entries are recorded from this source, and their stack comes
		// from parsing the text trace.
		if (type != LogType.Exception && type != LogType.Assert) {
			return;
		}

		List<StackFrame> callStack = ParseStackTraceMessage(stackTraceMessage);
		string str = Debug.PrepareMessage(message);
		AddLog(new Item(callStack, str, null, type));
	}

	private static void AddLog(Item item) {
		// The item is added to Items before the event fires, so subscribers already find it in the
		// list.
		Items.Add(item);
		EventItemAdded.SafeInvoke(item);
	}

	private static List<StackFrame> ParseStackTraceMessage(string frames) {
		if (DisableCallStack) {
			return new List<StackFrame>(0);
		}

		string[] separated = frames.Split('\n');
		var callStack = new List<StackFrame>(separated.Length);
		// Captures the path and line number from "(at path:line)". For example, "(at
		// Assets/Scripts/Foo.cs:42)" yields "Assets/Scripts/Foo.cs" and 42.
		Regex exp = new Regex(@"\(at ([A-Z,a-z,0-9,\/,:,_,.]*):([0-9]*)\)");
		Match match = null;
		for (int i = 0; i < separated.Length; i++) {
			match = exp.Match(separated[i]);
			if (match != null && match.Groups.Count == 3) {
				string filename = match.Groups[1].Value;
				if (filename.StartsWith("Assets")) {
					// A project-relative path is made absolute by replacing the "Assets" prefix
					// with Application.dataPath. For example, "Assets/Scripts/Foo.cs" becomes
					// dataPath + "/Scripts/Foo.cs".
					filename = Application.dataPath + filename.Remove(0, "Assets".Length);
				}
				callStack.Add(new StackFrame(filename, Convert.ToInt32(match.Groups[2].Value)));
			}
		}
		return callStack;
	}

	public static void Clear() {
		// Only the list is emptied; the handlers stay subscribed and no event is raised.
		Items.Clear();
		
	}

	public class Item {
		public Item() { }

		public Item(List<StackFrame> callStack, string message, UnityEngine.Object context, LogType logType) {
			CallStack = callStack;
			Message = message;
			Context = context;
			LogType = logType;
		}

		public List<StackFrame> CallStack { get; set; }

		public string Message { get; set; }

		public UnityEngine.Object Context { get; set; }

		public LogType LogType { get; set; }

		public override string ToString() {
			// Only the message's first line is kept. The method frame is appended as
			// Type.Method:line unless there are no frames or the top frame's method is
			// ParseStackTraceMessage.
			int endOfFirstLinePos = Message.IndexOf('\n');
			string firstLine = Message.Substring(0, endOfFirstLinePos != -1 ? endOfFirstLinePos : Message.Length);
			
			if (CallStack.Count == 0) {
				return string.Format("{0}{1}", firstLine, Environment.NewLine);
			}
			var frame = CallStack[0];
			if (frame.GetMethod().Name == "ParseStackTraceMessage") {
				return string.Format("{0}{1}", firstLine, Environment.NewLine);
			}			

			return string.Format("{0}{1}{2}.{3}:{4}", firstLine, Environment.NewLine,
				frame.GetMethod().ReflectedType.Name, frame.GetMethod().Name, frame.GetFileLineNumber());
		}
	}
}
