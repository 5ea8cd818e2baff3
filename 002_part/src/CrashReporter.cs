/*
 * Buffers Unity log output and, on the first exception, writes the buffer to a timestamped report
 * file in persistent storage, then kills the process. Init subscribes OnLog to
 * UnityLogHandler.EventLog and DeInit unsubscribes it. CheckForNewCrashLogs finds report files and
 * passes the unsent ones to SendCrashLogs. Renaming a file with the sent suffix keeps it out of
 * later checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Directory = System.IO.Directory;

public class CrashReporter : SingletonGameObject<CrashReporter>, ITickable
{
	[SerializeField]
	private bool m_collectFullLog = false;

	[SerializeField]
	private bool m_autoCheckForNewCrashLogs = false;

	/// <summary>
	/// Shared buffer for log entries, kept across calls and written out whole when a report is
	/// saved.
	/// </summary>
	private StringBuilder m_crashLog = new StringBuilder ();
    
    private string m_sep = "------------------------------------------------------------------------------\r\n";

	private bool m_needQuit = false;

	/// <summary>
	/// Trim threshold in characters; the buffer can exceed it by one entry because trimming runs
	/// before each append.
	/// </summary>
	private const int m_maximumLengthLog = 64000;

	private const string CrashPrefix = "crash_report_";
	private const string CrashExtention = ".txt";

	private const string MarkSuffix = "_sended";

	public bool CollectFullLog
	{
		get
		{
			return m_collectFullLog;
		}
		set
		{
			m_collectFullLog = value;
		}
	}

	public bool AutoCheckForNewCrashLogs
	{
		get
		{
			return m_autoCheckForNewCrashLogs;
		}
		set
		{
			m_autoCheckForNewCrashLogs = value;
		}
	}
	
	private string CrashFolder
	{
		get
		{
			return Application.persistentDataPath;
		}
	}

	protected string CurrentTime
	{
		get
		{
			return DateTime.UtcNow.ToString ("yyyy-MM-dd HH.mm.ss");
		}
	}

	public void CheckForNewCrashLogs ()
	{
		// The pattern also matches files already renamed with the sent suffix, which the loop
		// below filters out.
		var crashLogs = Directory.GetFiles (CrashFolder, CrashPrefix + "*" + CrashExtention);

		if (crashLogs.Length == 0)
		{
			return;
		}

		var logPathes = new List<string> (crashLogs.Length);
		foreach (var crashLog in crashLogs)
		{
			if (crashLog.EndsWith (MarkSuffix + CrashExtention))
			{
				continue;
			}

			logPathes.Add (crashLog);
		}

		if (logPathes.Count == 0)
		{
			return;
		}

		SendCrashLogs (logPathes);
	}

    public void Tick()
    {
        
    }

	protected override void Init ()
	{
		base.Init ();

		UnityLogHandler.EventLog += OnLog;

		if (AutoCheckForNewCrashLogs)
		{
			CheckForNewCrashLogs ();
		}
	}

	protected override void DeInit ()
	{
		base.DeInit ();

		UnityLogHandler.EventLog -= OnLog;
	}

	protected virtual void SendCrashLogs (List<string> logPathes)
	{
		
	}

	protected virtual void AppendExtraInformation (StringBuilder builder)
	{

	}

	protected void MarkCrashLogsAsSended (List<string> logPathes)
	{
		foreach (var logPath in logPathes)
		{
			MarkCrashLogAsSended (logPath);
		}
	}

	protected void MarkCrashLogAsSended (string logPath)
	{
		try
		{
			var extention = Path.GetExtension (logPath);
			var folder = Path.GetDirectoryName (logPath);
			var fileName = Path.GetFileNameWithoutExtension (logPath);
			// For crash_report_X.txt this builds crash_report_X_sended.txt in the same folder.
			var newLogPath = Path.Combine (folder, fileName) + MarkSuffix + extention;
			File.Move (logPath, newLogPath);
		}
		catch (IOException e)
		{
			Debug.LogError ("Can't rename file " + logPath + System.Environment.NewLine + e);
		}
	}

	private void OnLog (string message, string stackTraceMessage, LogType type)
	{
        // Once an exception has set m_needQuit, later calls skip buffering and go straight to
        // saving.
        if (!m_needQuit)
        {
            if (type == LogType.Exception)
            {
                m_needQuit = true;
            }

            try
            {
                // With CollectFullLog off, only the entry for the exception that triggers the
                // report is buffered.
                if (CollectFullLog || m_needQuit)
                {
                    // Removes whole lines from the front, oldest first, until the buffer is back
                    // within the cap.
                    while (m_crashLog.Length > m_maximumLengthLog)
                    {
                        m_crashLog.Remove(0, m_crashLog.ToString().IndexOf("\n", System.StringComparison.Ordinal) + 1);
                    }

                    m_crashLog.AppendLine("Log:").Append(type.ToString()).Append(" at ").AppendLine(DateTime.Now.ToUniversalTime().ToString())
                    .AppendLine(message).AppendLine(stackTraceMessage).AppendLine(m_sep);
                }

                // Extra details from AppendExtraInformation come after the exception entry.
                if (m_needQuit)
                {
                    AppendExtraInformation(m_crashLog);
                }
            }
            catch (Exception e)
            {
                m_crashLog.AppendLine(e.Message);
                Debug.LogError("Error while logging other error" + System.Environment.NewLine + e);
            }
        }

		if (m_needQuit)
		{
			var path = CrashFolder;
			try
			{
				path = Path.Combine (path, CrashPrefix + CurrentTime + CrashExtention);

				// Seeking to the end appends when a report with the same second in its name
				// already exists.
				using (var fs = File.OpenWrite (path))
				{
					fs.Seek (0, SeekOrigin.End);

					var st = new StreamWriter (fs);
					st.Write (m_crashLog.ToString ());
					st.Close ();
				}
			}
			catch (Exception e)
			{
				Debug.LogError ("Failed on saving error log." + System.Environment.NewLine + e);
			}

			// The process is killed whether or not the save succeeded.
			Process.GetCurrentProcess ().Kill ();
		}
	}
}
