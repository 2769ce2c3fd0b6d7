// Plain stand-in for the mobile services kit (game services and ads): no platform service behind
// it. Sign-in succeeds one frame after Connect; best scores are kept per leaderboard in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (!(instance as UnityEngine.Object)) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }
}

public enum UM_TimeSpan { ALL_TIME, WEEK, TODAY }

public enum UM_CollectionType { GLOBAL, FRIENDS }

public class UM_Score
{
    public long LongScore;
}

public class UM_Leaderboard
{
    public string Id;
    public UM_Score best = new UM_Score();

    public UM_Score GetCurrentPlayerScore(UM_TimeSpan span, UM_CollectionType collection)
    {
        return best;
    }
}

public class UM_Error
{
    public int Code;
    public string Description;
}

public class UM_LeaderboardResult
{
    public bool IsSucceeded;
    public UM_Leaderboard Leaderboard;
    public UM_Error Error;
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;
    public bool IsConnected;
    bool connecting;
    Dictionary<string, UM_Leaderboard> boards = new Dictionary<string, UM_Leaderboard>();

    public static void ResetEvents()
    {
        OnPlayerConnected = null;
        OnPlayerDisconnected = null;
        ActionScoreSubmitted = null;
    }

    public void Connect()
    {
        connecting = true;
    }

    void Update()
    {
        if (!connecting) return;
        connecting = false;
        IsConnected = true;
        Debug.Log("[services] signed in");
        OnPlayerConnected?.Invoke();
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("[services] leaderboards:" + (boards.Count == 0 ? " none" : ""));
        foreach (UM_Leaderboard b in boards.Values) Debug.Log("[services] " + b.Id + ": " + b.best.LongScore);
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        UM_LeaderboardResult result = new UM_LeaderboardResult { IsSucceeded = IsConnected };
        if (IsConnected)
        {
            if (!boards.TryGetValue(leaderboardId, out UM_Leaderboard board))
                boards[leaderboardId] = board = new UM_Leaderboard { Id = leaderboardId, best = new UM_Score { LongScore = score } };
            if (score > board.best.LongScore) board.best.LongScore = score;
            result.Leaderboard = board;
        }
        else
        {
            result.Error = new UM_Error { Code = 401, Description = "Player not signed in" };
        }
        ActionScoreSubmitted?.Invoke(result);
    }
}

public static class UM_AdManager
{
    public static bool isInited, interstitialLoaded;
    public static int interstitialsShown;

    public static void Init()
    {
        isInited = true;
        Debug.Log("[ads] init");
    }

    public static void StartInterstitialAd()
    {
        LoadInterstitialAd();
        ShowInterstitialAd();
    }

    public static void LoadInterstitialAd()
    {
        interstitialLoaded = true;
        Debug.Log("[ads] interstitial loaded");
    }

    public static void ShowInterstitialAd()
    {
        if (!interstitialLoaded)
        {
            Debug.Log("[ads] no interstitial loaded");
            return;
        }
        interstitialLoaded = false;
        interstitialsShown++;
        Debug.Log("[ads] interstitial shown");
    }
}
