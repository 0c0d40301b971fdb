using UnityEngine;

/// <summary>
/// One leaderboard row; RankNumber 1 is the top.
/// </summary>
public class LeaderboardEntry : MonoBehaviour
{
    public int RankNumber;
    public bool IsLocalPlayer;
}
