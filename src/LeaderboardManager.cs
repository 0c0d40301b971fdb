/*
 * Fetches the kills and silver leaderboards from PlayFab and turns each returned place into a
 * child row object of this manager. GetLeaderboards sends both requests at once. Each success
 * callback refills only its own list, so the two can arrive in either order. A failure goes to
 * PlayFabManager.OnError and leaves that list as it was.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Persistent singleton holding one row a place of the top 100 on the kills and silver boards.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager instance = null;

    public List<GameObject> LeaderboardRecordsKills = new List<GameObject>();
    public List<GameObject> LeaderboardRecordSilver = new List<GameObject>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void GetLeaderboards()
    {
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "Kills", StartPosition = 0, MaxResultsCount = 100 },
            _result => FillRecords(LeaderboardRecordsKills, _result), PlayFabManager.instance.OnError);
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "Silver", StartPosition = 0, MaxResultsCount = 100 },
            _result => FillRecords(LeaderboardRecordSilver, _result), PlayFabManager.instance.OnError);
    }

    /// <summary>
    /// Rows from the previous fetch are destroyed and the list is cleared first, so a repeated
    /// fetch replaces rows instead of adding to them. Position is 0-based: position 0 becomes
    /// RankNumber 1.
    /// </summary>
    void FillRecords(List<GameObject> _records, GetLeaderboardResult _result)
    {
        foreach (GameObject row in _records)
        {
            Destroy(row);
        }
        _records.Clear();

        foreach (PlayerLeaderboardEntry place in _result.Leaderboard)
        {
            GameObject row = new GameObject(place.DisplayName);
            row.transform.parent = transform;
            LeaderboardEntry entry = row.AddComponent<LeaderboardEntry>();
            entry.RankNumber = place.Position + 1;
            entry.IsLocalPlayer = place.PlayFabId == PlayFabManager.instance.PlayFabID;
            _records.Add(row);
        }
    }
}
