/*
 * Connects the game to the Amazon GameCircle client through a singleton that sets up the service
 * and listens for its results. Init subscribes to the readiness events and starts the client. When
 * the service reports ready, the profiles, achievements and leaderboards sub-clients are
 * initialised, their result events are hooked, and both lists are requested. The callbacks cache
 * those lists and raise EventOnAchievementsLoaded. DeInit removes every handler but leaves the
 * client running until Release is called. A small extension at the end copies an ArrayList into a
 * typed List.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class AmazonGameCircleManager : Singleton<AmazonGameCircleManager>
{
	/// <summary>
	/// Stays null until the first successful achievements request, and each later success replaces
	/// it with the new list.
	/// </summary>
	private List<AGSAchievement> m_achievementsList;
	private List<AGSLeaderboard> m_leaderbordsList;

	public AmazonGameCircleManager() { }

	/// <summary>
	/// Raised only after m_achievementsList has been replaced, so listeners that read
	/// AchievementList see the new data.
	/// </summary>
	public static event Action EventOnAchievementsLoaded;
#region Debug
	/// <summary>
	/// Calls to this method, including building the argument strings, are removed at compile time
	/// unless the DEBUG_AMAZON_GAMECIRCLE_MANAGER symbol is defined.
	/// </summary>
	[Conditional("DEBUG_AMAZON_GAMECIRCLE_MANAGER")]
	void Log(string message)
	{
	}
#endregion

#region Init
	public void Init()
	{
        // The handlers are added before AGSClient.Init starts the client, so a readiness result
        // raised during startup still reaches them.
        AGSClient.ServiceNotReadyEvent += OnServiceNotReady;
        AGSClient.ServiceReadyEvent += OnServiceReady;
        AGSClient.Init(true, true, false);
	}

    /// <summary>
    /// Removes only the event handlers; it does not stop the client, which is what Release does.
    /// </summary>
    public void DeInit()
    {
        AGSClient.ServiceNotReadyEvent -= OnServiceNotReady;
        AGSClient.ServiceReadyEvent -= OnServiceReady;
        this.DeInitAchievements();
        this.DeInitLeaderboards();
    }

    private void OnServiceNotReady(string reason)
    {
        Log("OnServiceNotReady: " + reason);
    }

    /// <summary>
    /// The steps must run in this order: the sub-clients are initialised, then their result
    /// handlers are hooked, and only then are requests sent, so that no result arrives before a
    /// handler is attached.
    /// </summary>
    private void OnServiceReady()
    {
        Log("OnServiceReady");

        //NOTE: The clients need to be initialised manually
        //before attempting to use them.
        AGSProfilesClient.Init();
        AGSAchievementsClient.Init();
        AGSLeaderboardsClient.Init();

        AGSClient.SetPopUpEnabled(false);

        InitAchievements();
        InitLeaderBoards();
        RequestAchievements();
        RequestLeaderboards();
    }
#endregion

    public void Release()
	{
		AGSClient.release();
	}

#region Achievements
    private void InitAchievements()
    {
        AGSAchievementsClient.RequestAchievementsFailedEvent += OnRequestAchievementsFailed;
        AGSAchievementsClient.RequestAchievementsSucceededEvent += OnRequestAchievementsSucceeded;
        AGSAchievementsClient.UpdateAchievementFailedEvent += OnUpdateAchievementsFailed;
        AGSAchievementsClient.UpdateAchievementSucceededEvent += OnUpdateAchievementsSucceeded;
    }

    private void DeInitAchievements()
    {
        AGSAchievementsClient.RequestAchievementsFailedEvent -= OnRequestAchievementsFailed;
        AGSAchievementsClient.RequestAchievementsSucceededEvent -= OnRequestAchievementsSucceeded;
        AGSAchievementsClient.UpdateAchievementFailedEvent -= OnUpdateAchievementsFailed;
        AGSAchievementsClient.UpdateAchievementSucceededEvent -= OnUpdateAchievementsSucceeded;
    }

    private void OnUpdateAchievementsFailed(string achievementId, string reason)
    {
        Log("OnUpdateAchievementFailed: " + achievementId + " -> " + reason);
    }

    private void OnUpdateAchievementsSucceeded(string achievementId)
    {
        Log("OnUpdateAchievementSucceeded: " + achievementId);
    }

    private void OnRequestAchievementsFailed(string reason)
    {
        Log("OnRequestAchievementsFailed: " + reason);
    }

    /// <summary>
    /// Stores the service's list as it is, then notifies listeners.
    /// </summary>
    private void OnRequestAchievementsSucceeded(List<AGSAchievement> achievementList)
    {
        Log("OnRequestAchievementsSucceeded: " + achievementList.Count);
        m_achievementsList = achievementList;
        EventOnAchievementsLoaded.SafeInvoke();
    }

    /// <summary>
    /// Asks the client every time it is read, so the value is never cached.
    /// </summary>
    public bool IsServiceReady
    {
        get
        {
            return AGSClient.IsServiceReady();
        }
    }

    public void RequestAchievements()
    {
        AGSAchievementsClient.RequestAchievements();
    }

    /// <summary>
    /// The progress value goes straight to the service with no range check here, and the outcome
    /// arrives later through the UpdateAchievement events.
    /// </summary>
    public void SubmitAchievement(string achievementId, float progress)
    {
        AGSAchievementsClient.UpdateAchievementProgress(achievementId, progress);
    }

    public void ShowAchievements()
    {
        AGSAchievementsClient.ShowAchievementsOverlay();
    }

    /// <summary>
    /// Returns null until the service is ready and an achievements request has succeeded.
    /// </summary>
    public List<AGSAchievement> AchievementList
    {
        get{
            return m_achievementsList;
        }
    }
#endregion

#region Leaderboards
    private void InitLeaderBoards()
    {
        AGSLeaderboardsClient.RequestLeaderboardsFailedEvent += OnRequestLeaderboardsFailed;
        AGSLeaderboardsClient.RequestLeaderboardsSucceededEvent += OnRequestLeaderboardsSucceeded;
        AGSLeaderboardsClient.SubmitScoreFailedEvent += OnSubmitScoreFailed;
        AGSLeaderboardsClient.SubmitScoreSucceededEvent += OnSubmitScoreSucceeded;
        AGSLeaderboardsClient.RequestLocalPlayerScoreFailedEvent += OnRequestLocalPlayerScoreFailed;
        AGSLeaderboardsClient.RequestLocalPlayerScoreSucceededEvent += OnRequestLocalPlayerScoreSucceeded;
    }

    private void DeInitLeaderboards()
    {
        AGSLeaderboardsClient.RequestLeaderboardsFailedEvent -= OnRequestLeaderboardsFailed;
        AGSLeaderboardsClient.RequestLeaderboardsSucceededEvent -= OnRequestLeaderboardsSucceeded;
        AGSLeaderboardsClient.SubmitScoreFailedEvent -= OnSubmitScoreFailed;
        AGSLeaderboardsClient.SubmitScoreSucceededEvent -= OnSubmitScoreSucceeded;
        AGSLeaderboardsClient.RequestLocalPlayerScoreFailedEvent -= OnRequestLocalPlayerScoreFailed;
        AGSLeaderboardsClient.RequestLocalPlayerScoreSucceededEvent -= OnRequestLocalPlayerScoreSucceeded;
    }

    private void OnRequestLocalPlayerScoreSucceeded(string leaderboardId, int rank, long score)
    {
        Log("OnRequestLocalPlayerScoreSucceeded: " + leaderboardId + " - " + rank + " - " + score);
    }

    private void OnRequestLocalPlayerScoreFailed(string failureLeaderbordId, string reason)
    {
    }

    private void OnSubmitScoreSucceeded(string leaderboadrID)
    {
        Log("OnSubmitScoreSucceeded:" + leaderboadrID);
    }

    private void OnRequestLeaderboardsFailed(string reason)
    {
        Log("OnRequestLeaderboardsFailed: " + reason);
    }

    /// <summary>
    /// Unlike achievements, no event is raised here, so callers must check LeaderbordsList
    /// themselves to know when it is filled.
    /// </summary>
    private void OnRequestLeaderboardsSucceeded(List<AGSLeaderboard> leaderbordsList)
    {
        m_leaderbordsList = leaderbordsList;
    }

    private void OnSubmitScoreFailed(string failureLeaderbordId, string failureReason)
    {
        Log("OnSubmitScoreFailed: " + failureLeaderbordId + " -- " + failureReason);
    }

    public void ShowLeaderboards()
    {
        AGSLeaderboardsClient.ShowLeaderboardsOverlay();
    }

    /// <summary>
    /// The outcome is reported asynchronously through OnSubmitScoreSucceeded or
    /// OnSubmitScoreFailed, not by this call.
    /// </summary>
    public void SubmitScoreToLeaderboard(string leaderboardId, long scoreValue)
    {
        AGSLeaderboardsClient.SubmitScore(leaderboardId, scoreValue);
    }

    public void RequestLeaderboards()
    {
        AGSLeaderboardsClient.RequestLeaderboards();
    }

    /// <summary>
    /// Null until the service is ready and a leaderboards request has succeeded.
    /// </summary>
    public List<AGSLeaderboard> LeaderbordsList {
        get {
            return m_leaderbordsList;
        }
    }
#endregion
}

public static class ArrayListExtensions
{
    /// <summary>
    /// Keeps the source order, and setting the capacity to Count avoids regrowth while adding. The
    /// foreach casts each element to T, so an element of another type throws InvalidCastException.
    /// For example, an ArrayList holding 1 and "a" fails on "a" when T is int.
    /// </summary>
    public static List<T> ToList<T>(this System.Collections.ArrayList arrayList)
    {
        List<T> list = new List<T>(arrayList.Count);
        foreach (T item in arrayList)
        {
            list.Add(item);
        }

        return list;
    }
}
