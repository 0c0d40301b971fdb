/*
 * Tracks the player's missions by matching MissionItem entries by name and advancing them when
 * gameplay, social or leaderboard events occur. UnloadData first copies saved state from
 * MissionsProgress into the items by index. It then awards rank missions from the local player's
 * place in two leaderboards. Once CheckForNewStats has armed IsReadyToUpdate, it also applies the
 * last battle's stats from ParticipantsData. MissionTrigger advances the matching items and, for
 * some events, saves at once through PlayFabManager.UpdateMissions. After every update the manager
 * checks whether all missions other than Quick Gun King are completed, which unlocks that one, and
 * shows a badge while a completed reward is still uncollected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionsManager : MonoBehaviour
{

    /// <summary>
    /// Singleton reference set by the first copy to run Awake; other code reaches the manager
    /// through it.
    /// </summary>
    public static MissionsManager instance = null;

    /// <summary>
    /// Mission entries, found by a substring of their Name in MissionTrigger. UnloadData fills them
    /// by index from MissionsProgress.instance.Missions, so both lists must be in the same order
    /// and the progress list at least as long as this one.
    /// </summary>
    public List<MissionItem> missionItems = new List<MissionItem>();

    /// <summary>
    /// Event kinds passed to MissionTrigger; each maps there to a fixed name fragment, and several
    /// are raised together when a better result also satisfies the easier tiers.
    /// </summary>
    public enum MissionCatType
    {
        Kill, Headshot, AddFriend, FirstGun, FirstCharacter, Share, Instagram, FriendlyMatch, FriendlyKill,
        FastestKill1, FastestKill05, FastestKill02,
        CreateRoom, JoinRoom, Spins,
        Leaderboard100, Leaderboard50, Leaderboard10, Leaderboard5, Leaderboard1, 
        FinishAll
    }

    /// <summary>
    /// Armed by CheckForNewStats and cleared inside UnloadData, so the per-battle stats from
    /// ParticipantsData are applied once per request rather than on every UnloadData call.
    /// </summary>
    private bool IsReadyToUpdate;
    /// <summary>
    /// Optional indicator shown while any mission is completed but not collected; when null, the
    /// badge check returns early.
    /// </summary>
    public GameObject MissionsBadge;

    void Awake()
    {
        // A later duplicate is destroyed, leaving the first copy as instance across scene loads.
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

    /// <summary>
    /// Restores mission state, then applies pending achievements. The order matters: items must be
    /// filled from saved progress before any trigger, because MissionTrigger skips items already
    /// completed or collected, and the finish and badge checks at the end need the final state.
    /// </summary>
    public void UnloadData()
    {
        for (int i = 0; i < missionItems.Count; i++)
        {
            missionItems[i].FillData(MissionsProgress.instance.Missions[i].IsCompleted, MissionsProgress.instance.Missions[i].IsCollected, MissionsProgress.instance.Missions[i].IsNotified, MissionsProgress.instance.Missions[i].Progress);
        }

        // Rank missions are tiered, so a better rank also satisfies every looser tier. For
        // example, RankNumber 7 fails the checks against 1 and 5 and passes the one against 10, so
        // Leaderboard10, Leaderboard50 and Leaderboard100 fire. A rank above 100 fires nothing,
        // and a rank of 0 or below falls into the top branch.
        foreach (GameObject entry in LeaderboardManager.instance.LeaderboardRecordsKills)
        {
            LeaderboardEntry record = entry.GetComponent<LeaderboardEntry>();
            if (record.IsLocalPlayer)
            {
                if (record.RankNumber <= 1)
                {
                    MissionTrigger(MissionCatType.Leaderboard1);
                    MissionTrigger(MissionCatType.Leaderboard5);
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);

                    // Leaderboard cases in MissionTrigger do not save, so each branch saves once
                    // after its group of triggers.
                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 5)
                {
                    MissionTrigger(MissionCatType.Leaderboard5);
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);

                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 10)
                {
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 50)
                {
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 100)
                {
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
            }
        }
        // The same tiering is repeated for the silver leaderboard. A player ranked on both boards
        // triggers twice, and the second pass still skips items that are completed or collected by
        // then.
        foreach (GameObject entry in LeaderboardManager.instance.LeaderboardRecordSilver)
        {
            LeaderboardEntry record = entry.GetComponent<LeaderboardEntry>();
            if (record.IsLocalPlayer)
            {
                if (record.RankNumber <= 1)
                {
                    MissionTrigger(MissionCatType.Leaderboard1);
                    MissionTrigger(MissionCatType.Leaderboard5);
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);

                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 5)
                {
                    MissionTrigger(MissionCatType.Leaderboard5);
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);

                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 10)
                {
                    MissionTrigger(MissionCatType.Leaderboard10);
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 50)
                {
                    MissionTrigger(MissionCatType.Leaderboard50);
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
                else if (record.RankNumber <= 100)
                {
                    MissionTrigger(MissionCatType.Leaderboard100);
                    PlayFabManager.instance.UpdateMissions();
                }
            }
        }
        // Per-battle block; it runs only after CheckForNewStats has armed the flag.
        if (IsReadyToUpdate)
        { // these are stats that come from the ParticipantsData variables, which reset every battle..
            if (ParticipantsData.instance.MissionsKills)
            {
                MissionTrigger(MissionCatType.Kill);
            }
            // The battle's headshot count is passed to MissionTrigger, which forwards it to
            // UpdateValues on Bullseye items; a count of zero skips the call.
            if (ParticipantsData.instance.MissionsHeadshots > 0)
            {
                MissionTrigger(MissionCatType.Headshot, ParticipantsData.instance.MissionsHeadshots);
            }

            if (ParticipantsData.instance.MissionsFriendlyKills)
            {
                MissionTrigger(MissionCatType.FriendlyKill);
            }
            if (ParticipantsData.instance.MissionsFriendlyMatch)
            {
                MissionTrigger(MissionCatType.FriendlyMatch);
            }

            // Times at or above this threshold skip the draw-speed missions. The tiers nest like
            // the leaderboard ones: a fastest kill of 0.3 fails the check against 0.2 and passes
            // the one against 0.5, so FastestKill05 and FastestKill1 fire.
            if (ParticipantsData.instance.MissionsFastestKill < 100000000f)
            {
                float time = ParticipantsData.instance.MissionsFastestKill;
                if (time <= 0.2f)
                {
                    MissionTrigger(MissionCatType.FastestKill02);
                    MissionTrigger(MissionCatType.FastestKill05);
                    MissionTrigger(MissionCatType.FastestKill1);
                }
                else if (time <= 0.5f)
                {
                    MissionTrigger(MissionCatType.FastestKill05);
                    MissionTrigger(MissionCatType.FastestKill1);
                }
                else if (time <= 1.0f)
                {
                    MissionTrigger(MissionCatType.FastestKill1);
                }

            }

            // Saves once for all the battle triggers above, which do not save themselves. The
            // stats are then reset and the flag cleared so the same battle is not counted again on
            // the next UnloadData.
            PlayFabManager.instance.UpdateMissions();

            ParticipantsData.instance.ResetMissionsStats();
            IsReadyToUpdate = false;
        }

        // Runs even when nothing was triggered, so Quick Gun King and the badge reflect the
        // freshly loaded state.
        CheckIfAllMissionsFinished();

        CheckIfAnyRemainingUnCollectedMissions();
    }

    /// <summary>
    /// Advances every item whose Name contains the event's fragment and that is neither collected
    /// nor completed; several items can match one fragment. The headshots value is forwarded only
    /// for Headshot, with -1 as the default.
    /// </summary>
    public void MissionTrigger(MissionCatType _type, int headshots = -1)
    {
        switch (_type)
        {
            // The Kill, FriendlyMatch, FriendlyKill, Headshot, FastestKill and Leaderboard cases
            // do not save here; UnloadData calls UpdateMissions after its batch.
            case MissionCatType.Kill:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Slinger"))
                    {
                        Debug.Log("Slinger Update");
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.AddFriend:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Celebrity"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                // Single actions such as this one save at once through UpdateMissions.
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.FirstGun:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("First Gun"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.FirstCharacter:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("First Character"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.Share:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Our Favourite"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.Instagram:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Find Us"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.FriendlyMatch:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Friendly Match"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.FriendlyKill:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Friends"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.Headshot:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Bullseye"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues(headshots);
                        }
                    }
                }
                break;
            case MissionCatType.FastestKill1:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Draw Master 1"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.FastestKill05:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Draw Master 2"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.FastestKill02:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Draw Master 3"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.CreateRoom:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Create a room"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.JoinRoom:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Join a room"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.Spins:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("The Spinner"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            case MissionCatType.Leaderboard100:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun Master 1"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.Leaderboard50:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun Master 2"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.Leaderboard10:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun Master 3"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.Leaderboard5:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun Master 4"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            case MissionCatType.Leaderboard1:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun Master 5"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                break;
            // Raised by CheckIfAllMissionsFinished. Its name is matched here by substring, but
            // there by exact equality.
            case MissionCatType.FinishAll:
                foreach (MissionItem item in missionItems)
                {
                    if (item.Name.Contains("Quick Gun King"))
                    {
                        if (!item.IsCollected && !item.IsCompleted)
                        {
                            item.UpdateValues();
                        }
                    }
                }
                PlayFabManager.instance.UpdateMissions();
                break;
            default:
                break;
        }
        // These checks run after every trigger. Through FinishAll they re-enter MissionTrigger,
        // and the nested check triggers again only while Quick Gun King is still neither completed
        // nor collected.
        CheckIfAllMissionsFinished();
        CheckIfAnyRemainingUnCollectedMissions();
    }

    /// <summary>
    /// Requests fresh mission data from PlayFabManager and arms IsReadyToUpdate, so the next
    /// UnloadData also applies the last battle's stats.
    /// </summary>
    public void CheckForNewStats()
    {
        PlayFabManager.instance.GetMissionsData();
        IsReadyToUpdate = true;
    }

    /// <summary>
    /// Unlocks the final mission: if every item other than the one named exactly Quick Gun King is
    /// completed, FinishAll is raised for it. Collected state is ignored for the other items. An
    /// empty list counts as all finished but has no Quick Gun King to trigger.
    /// </summary>
    public void CheckIfAllMissionsFinished()
    {
        bool IsAnyUnFinished = false;
        foreach (MissionItem item in missionItems)
        {
            Debug.Log("Inside MissionItemsLoop");
            if (!item.IsCompleted)
            {
                if (item.Name != "Quick Gun King")
                {
                    IsAnyUnFinished = true;
                }
            }
        }

        if (!IsAnyUnFinished)
        {
            foreach (MissionItem item in missionItems)
            {
                if (item.Name == "Quick Gun King")
                {
                    if (!item.IsCompleted && !item.IsCollected)
                    {
                        MissionTrigger(MissionCatType.FinishAll);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows MissionsBadge and returns as soon as one item is completed but uncollected. Each item
    /// before it turns the badge off, so with no match the badge ends hidden, and an empty list
    /// leaves it as it was.
    /// </summary>
    public void CheckIfAnyRemainingUnCollectedMissions()
    {
        if (MissionsBadge == null)
        {
            return;
        }
        foreach (MissionItem item in missionItems)
        {
            if (item.IsCompleted && !item.IsCollected)
            {
                MissionsBadge.SetActive(true);
                return;
            }

            MissionsBadge.SetActive(false);
        }
    }
}
