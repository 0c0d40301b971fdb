/*
 * Pins the rules the jobs rely on: which currency each match mode charges, how leaderboard ranks
 * complete missions, how fastest-kill tiers stack, when the final mission and the badge change,
 * and how the completion banner shows. Each test starts from the scene the SceneTest constructor
 * builds. The helpers set the state a rule reads, run the call, then compare balances, card texts
 * or flags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using MatchMode = MatchMakingManager.MatchMode;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    /// <summary>
    /// "gd" charges gold and "ch" silver. By default rockey costs 50 and pro 10 in gold, and newbie
    /// 20 in silver. A created custom room charges the popup's fee and currency, silver unless
    /// switched. A joined room reads property "f" as a string or an int, and "s" set to "false"
    /// means gold.
    /// </summary>
    [Fact]
    public void FeesAreTakenInTheTiersCurrencyOrTheCustomRoomsOwn()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        matchMaking.RockeyFeesCurrency = "gd";
        Assert.Equal((0, 50), Fee(MatchMode.Rockey));
        matchMaking.RockeyFeesCurrency = "ch";
        Assert.Equal((50, 0), Fee(MatchMode.Rockey));
        Assert.Equal((0, 10), Fee(MatchMode.Pro));
        matchMaking.ProFeesCurrency = "ch";
        Assert.Equal((10, 0), Fee(MatchMode.Pro));
        Assert.Equal((20, 0), Fee(MatchMode.Newbie));
        matchMaking.NewbieFeesCurrency = "gd";
        Assert.Equal((0, 5), Fee(MatchMode.Newbie, 5));

        CustomRoomCreation popup = UIManager.instance.CustomRoomCreateionPopup.GetComponent<CustomRoomCreation>();
        popup.SelectedFees = 40;
        Assert.Equal((40, 0), Fee(MatchMode.CustomRoom));
        popup.SelectedCurrencyIsSilver = false;
        popup.SelectedFees = 3;
        Assert.Equal((0, 3), Fee(MatchMode.CustomRoom));
        Assert.True(Card("Create a room").IsCompleted);

        CustomRoomsManager.instance.CurrentPhase = CustomRoomsManager.CustomRoomPhase.Joining;
        // Joining with no room, like an unparseable "f" below, charges nothing.
        Assert.Equal((0, 0), Fee(MatchMode.CustomRoom));
        PhotonNetwork.room = new Room { PlayerCount = 2 };
        PhotonNetwork.room.CustomProperties["f"] = "25";
        Assert.Equal((25, 0), Fee(MatchMode.CustomRoom));
        PhotonNetwork.room.CustomProperties["s"] = "false";
        PhotonNetwork.room.CustomProperties["f"] = 7;
        Assert.Equal((0, 7), Fee(MatchMode.CustomRoom));
        PhotonNetwork.room.CustomProperties["f"] = "lots";
        Assert.Equal((0, 0), Fee(MatchMode.CustomRoom));
        Assert.True(Card("Join a room").IsCompleted);
    }

    /// <summary>
    /// Snapshots both balances, sets the newbie fee and mode, then fills opponent data to trigger
    /// the charge. After 0.1 s it returns the silver and gold spent, in that order.
    /// </summary>
    static (int, int) Fee(MatchMode mode, int newbieFees = 20)
    {
        int silver = PlayFabManager.instance.SilverCount, gold = PlayFabManager.instance.GoldCount;
        MatchMakingManager.instance.NewbieFees = newbieFees;
        MatchMakingManager.instance.CurrentMatchMode = mode;
        ParticipantsData.instance.FillOtherPlayerData("5A0D1E7C3B9F2002", "Sami", "sheriff", "rifle", 1, 1, 1f, 1, 1);
        Wait(0.1f);
        return (silver - PlayFabManager.instance.SilverCount, gold - PlayFabManager.instance.GoldCount);
    }

    /// <summary>
    /// Tier thresholds are 1, 5, 10, 50 and 100, and a rank completes every tier whose threshold it
    /// is within. For example, rank 10 completes tiers 1 to 3, and rank 101 completes none. Either
    /// board counts; rank 0 leaves that board without a local row.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "12345")]
    [InlineData(5, 0, "1234")]
    [InlineData(10, 0, "123")]
    [InlineData(50, 0, "12")]
    [InlineData(100, 0, "1")]
    [InlineData(101, 0, "")]
    [InlineData(0, 1, "12345")]
    [InlineData(0, 5, "1234")]
    [InlineData(0, 10, "123")]
    [InlineData(0, 50, "12")]
    [InlineData(0, 100, "1")]
    [InlineData(0, 101, "")]
    public void LeaderboardPlacingsAreCumulativeOnEitherBoard(int killsRank, int silverRank, string completed)
    {
        // Progress and flags are cleared so that only the ranks decide completion.
        foreach (MissionsProgress.MissionProgressItem item in MissionsProgress.instance.Missions)
        {
            item.Progress = 0;
            item.IsCompleted = item.IsCollected = item.IsNotified = false;
        }
        SetLocalRank(LeaderboardManager.instance.LeaderboardRecordsKills, killsRank);
        SetLocalRank(LeaderboardManager.instance.LeaderboardRecordSilver, silverRank);
        MissionsManager.instance.UnloadData();
        Assert.Equal(completed, string.Concat(Enumerable.Range(1, 5).Where(i => Card("Quick Gun Master " + i).IsCompleted)));
    }

    /// <summary>
    /// Every row is flagged local with the same rank; rank 0 clears the flag on all rows.
    /// </summary>
    static void SetLocalRank(List<GameObject> rows, int rank)
    {
        foreach (GameObject row in rows)
        {
            LeaderboardEntry entry = row.GetComponent<LeaderboardEntry>();
            entry.IsLocalPlayer = rank > 0;
            entry.RankNumber = rank;
        }
    }

    /// <summary>
    /// The tiers stack: 0.2 s advances all three, 0.8 s only the first, and 1.2 s none, giving 2/3,
    /// 1/3 and 1/3.
    /// </summary>
    [Fact]
    public void FastestKillTiersIncludeTheSlowerOnes()
    {
        string[] tiers = { "Draw Master 1", "Draw Master 2", "Draw Master 3" };
        foreach (float fastestKill in new[] { 0.2f, 0.8f, 1.2f })
        {
            ParticipantsData.instance.MissionsFastestKill = fastestKill;
            MissionsManager.instance.CheckForNewStats();
            Wait(0.1f);
        }
        Assert.Equal(new[] { "2/3", "1/3", "1/3" }, tiers.Select(t => Card(t).CompletionLimitText.text));
    }

    /// <summary>
    /// With Slinger still open, the check leaves the final mission incomplete. Ten kills complete
    /// Slinger at 10/10, and the final mission completes with it. The badge then stays up for the
    /// final mission alone until it is collected.
    /// </summary>
    [Fact]
    public void FinalMissionFollowsTheOthersAndTheBadgeTheUncollected()
    {
        foreach (MissionItem item in MissionsManager.instance.missionItems.Where(m => m.Name != "Slinger" && m.Name != "Quick Gun King"))
            item.IsCompleted = true;
        MissionsManager.instance.CheckIfAllMissionsFinished();
        Assert.False(Card("Quick Gun King").IsCompleted);
        for (int kill = 0; kill < 10; kill++)
            MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.Kill);
        Assert.True(Card("Quick Gun King").IsCompleted);

        foreach (MissionItem item in MissionsManager.instance.missionItems.Where(m => m.Name != "Quick Gun King"))
            item.IsCollected = true;
        MissionsManager.instance.CheckIfAnyRemainingUnCollectedMissions();
        Assert.True(MissionsManager.instance.MissionsBadge.activeSelf);
        Card("Quick Gun King").Collect();
        Assert.False(MissionsManager.instance.MissionsBadge.activeSelf);
    }

    /// <summary>
    /// The banner shows once per mission: a second update with the banner hidden does not reopen
    /// it, and a progress entry already marked notified suppresses it. Rebuilt with Arabic as
    /// device language, the banner uses the Arabic description, title and font.
    /// </summary>
    [Fact]
    public void CompletionBannerShowsOnceInTheDevicesLanguage()
    {
        GameObject banner = UIManager.instance.MissionSideBannerObject;
        MissionCompletedSideBanner side = banner.GetComponent<MissionCompletedSideBanner>();
        banner.SetActive(false);
        Card("First Gun").UpdateValues();
        Assert.True(banner.activeSelf);
        Assert.Equal("First Gun", side.MissionTitle.text);
        Assert.Same(side.EnglishFont, side.MissionTitle.font);
        banner.SetActive(false);
        Card("First Gun").UpdateValues();
        Assert.False(banner.activeSelf);

        MissionsProgress.instance.Missions[4].IsNotified = true;
        Card("First Character").UpdateValues();
        Assert.False(banner.activeSelf);

        // The English scene from the constructor is ended before the language is switched and a
        // new scene is built, which then runs for a second, as the constructor's does.
        EngineLoop.EndPlay();
        Application.systemLanguage = SystemLanguage.Arabic;
        MenuScene.Build();
        Wait(1f);
        side = MissionCompletedSideBanner.instance;
        Assert.True(side.DescArabic.activeSelf && !side.DescEnglish.activeSelf);
        Assert.Equal("مهمة 16", side.MissionTitle.text);
        Assert.Same(side.ArabicFont, side.MissionTitle.font);
    }
}
