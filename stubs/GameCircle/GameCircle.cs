/*
 * Stand-in for the Amazon GameCircle plug-in (AGSClient, AGSProfilesClient, AGSAchievementsClient,
 * AGSLeaderboardsClient). There is no GameCircle service here: Init reports the service ready at
 * once, and the achievements and leaderboards it returns are what the game submitted in this run
 * (the highest progress of each achievement, the best score of each leaderboard).
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AGSAchievement
{
	public string id;
	public float progress;
	public bool isUnlocked;
}

public class AGSLeaderboard
{
	public string id;
	public long score;
}

public class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	private static bool sm_ready;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		sm_ready = true;
		if (ServiceReadyEvent != null)
		{
			ServiceReadyEvent();
		}
	}

	/// <summary>The stand-in shows no pop-ups either way.</summary>
	public static void SetPopUpEnabled(bool enabled)
	{
	}

	public static bool IsServiceReady()
	{
		return sm_ready;
	}

	public static void release()
	{
		sm_ready = false;
		if (ServiceNotReadyEvent != null)
		{
			ServiceNotReadyEvent("released");
		}
	}
}

public class AGSProfilesClient
{
	public static void Init()
	{
	}
}

public class AGSAchievementsClient
{
	public static event Action<string> RequestAchievementsFailedEvent;
	public static event Action<List<AGSAchievement>> RequestAchievementsSucceededEvent;
	public static event Action<string, string> UpdateAchievementFailedEvent;
	public static event Action<string> UpdateAchievementSucceededEvent;

	private static readonly Dictionary<string, float> sm_progress = new Dictionary<string, float>();

	public static void Init()
	{
	}

	public static void RequestAchievements()
	{
		if (!AGSClient.IsServiceReady())
		{
			RequestAchievementsFailedEvent?.Invoke("service not ready");
			return;
		}
		RequestAchievementsSucceededEvent?.Invoke(sm_progress.Select(p => new AGSAchievement { id = p.Key, progress = p.Value, isUnlocked = p.Value >= 100f }).ToList());
	}

	public static void UpdateAchievementProgress(string achievementId, float progress)
	{
		if (!AGSClient.IsServiceReady() || progress < 0f || progress > 100f)
		{
			UpdateAchievementFailedEvent?.Invoke(achievementId, AGSClient.IsServiceReady() ? "progress out of range" : "service not ready");
			return;
		}
		float old;
		sm_progress[achievementId] = sm_progress.TryGetValue(achievementId, out old) ? Math.Max(old, progress) : progress;
		UpdateAchievementSucceededEvent?.Invoke(achievementId);
	}

	/// <summary>There is no overlay to show without the service's own screens.</summary>
	public static void ShowAchievementsOverlay()
	{
	}
}

public class AGSLeaderboardsClient
{
	public static event Action<string> RequestLeaderboardsFailedEvent;
	public static event Action<List<AGSLeaderboard>> RequestLeaderboardsSucceededEvent;
	public static event Action<string, string> SubmitScoreFailedEvent;
	public static event Action<string> SubmitScoreSucceededEvent;
	public static event Action<string, string> RequestLocalPlayerScoreFailedEvent;
	public static event Action<string, int, long> RequestLocalPlayerScoreSucceededEvent;

	private static readonly Dictionary<string, long> sm_best = new Dictionary<string, long>();

	public static void Init()
	{
	}

	public static void RequestLeaderboards()
	{
		if (!AGSClient.IsServiceReady())
		{
			RequestLeaderboardsFailedEvent?.Invoke("service not ready");
			return;
		}
		RequestLeaderboardsSucceededEvent?.Invoke(sm_best.Select(b => new AGSLeaderboard { id = b.Key, score = b.Value }).ToList());
	}

	public static void SubmitScore(string leaderboardId, long score)
	{
		if (!AGSClient.IsServiceReady())
		{
			SubmitScoreFailedEvent?.Invoke(leaderboardId, "service not ready");
			return;
		}
		long old;
		sm_best[leaderboardId] = sm_best.TryGetValue(leaderboardId, out old) ? Math.Max(old, score) : score;
		SubmitScoreSucceededEvent?.Invoke(leaderboardId);
	}

	/// <summary>There is no overlay to show without the service's own screens.</summary>
	public static void ShowLeaderboardsOverlay()
	{
	}
}
