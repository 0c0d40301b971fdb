/*
 * Drives the menu scene through each user-facing flow by calling the managers' methods directly,
 * then asserts on UI texts, active flags, animator triggers, balances and the captured console
 * log. Each test gets a scene that the SceneTest constructor has just rebuilt, signed in and run
 * for a second. Singletons are reached through their instance fields, while Card, Find and
 * Messages look objects up by name. Time passes only through Wait, in 0.05-second frames, so a
 * call followed by a Wait is what lets deferred work finish before the checks: backend replies,
 * delayed credits, camera moves and scene loads.
 */
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using MatchMode = MatchMakingManager.MatchMode;

/// <summary>
/// One test a job of shared/JOBS.md, through the menu scene as the program builds it.
/// </summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Checks what the sign-in second leaves in the scene: profile name and gold read from the
    /// account, the pro tier fee, the local player's rank on the kills board, mission progress and
    /// completion, and the chat lobby subscription, which shows only in the captured log.
    /// </summary>
    [Fact]
    public void Job01_StartSignsInReadsTiersBoardsAndMissionsAndJoinsTheLobby()
    {
        Assert.Equal("Rami", PlayFabManager.instance.PlayerDisplayName);
        Assert.Equal(20, PlayFabManager.instance.GoldCount);
        Assert.Equal("10", MatchMakingManager.instance.ProFeesText.text);
        // Single throws when no row, or more than one row, is flagged as the local player, so this
        // line also checks that the board marks exactly one.
        LeaderboardEntry me = LeaderboardManager.instance.LeaderboardRecordsKills.Select(r => r.GetComponent<LeaderboardEntry>()).Single(e => e.IsLocalPlayer);
        Assert.Equal(3, me.RankNumber);
        Assert.Equal("0/10", Card("Slinger").CompletionLimitText.text);
        // Rank 3 lies between the thresholds used in the leaderboard theory (rank 5 completes
        // tiers 1 to 4, rank 1 all five), so tier 4 is complete and tier 5 is not.
        Assert.True(Card("Quick Gun Master 4").IsCompleted);
        Assert.False(Card("Quick Gun Master 5").IsCompleted);
        Assert.Contains("OnSubscribed: PublicLobby", log.ToString());
    }

    /// <summary>
    /// Fee and reward icons follow currency codes: "ch" shows the silver icon and "gd" the gold
    /// one, matching the fee rule test, where "ch" takes silver and "gd" takes gold.
    /// </summary>
    [Fact]
    public void Job02_MatchTiersShowFeesRewardsIconsAndRounds()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        UIManager ui = UIManager.instance;
        Assert.Equal("50", matchMaking.RockeyFeesText.text);
        Assert.True(ui.RockeyFeesSilverIcon.activeSelf && !ui.RockeyFeesGoldIcon.activeSelf);
        Assert.True(ui.ProFeesGoldIcon.activeSelf && !ui.ProFeesSilverIcon.activeSelf);

        // The fourteen arguments are positional; the assertions below show which of them reach the
        // rockey fee text and the pro and rockey fee and reward icons.
        matchMaking.FillMatchAttributes(1, 2, 3, 4, "ch", "zz", "gd", null, 5, 6, "gd", "ch", 7, "ch");
        Assert.Equal("3", matchMaking.RockeyFeesText.text);
        Assert.True(ui.ProFeesSilverIcon.activeSelf && !ui.ProFeesGoldIcon.activeSelf);
        Assert.True(ui.ProRewardGoldIcon.activeSelf && !ui.ProRewardSilverIcon.activeSelf);
        Assert.True(ui.RockeyFeesGoldIcon.activeSelf && !ui.RockeyFeesSilverIcon.activeSelf);
        Assert.True(ui.RockeyRewardSilverIcon.activeSelf && !ui.RockeyRewardGoldIcon.activeSelf);

        // RefreshMatchAttributes is what pushes these fields to the texts and icons checked next.
        matchMaking.NewbieFees = 9;
        matchMaking.NewbieFeesCurrency = "ch";
        // "xx" is no known code, and the pro reward icon stays gold as the earlier call set it, so
        // an unknown code leaves its icon unchanged.
        matchMaking.ProRewardCurrency = "xx";
        matchMaking.RefreshMatchAttributes();
        Assert.Equal("9", matchMaking.NewbieFeesText.text);
        Assert.True(ui.NewbieFeesSilverIcon.activeSelf && !ui.NewbieFeesGoldIcon.activeSelf);
        Assert.True(ui.ProRewardGoldIcon.activeSelf && !ui.ProRewardSilverIcon.activeSelf);

        // Rounds have their own refresh; RefreshMatchAttributes is not called here.
        matchMaking.ProRounds = 7;
        matchMaking.UpdateRoundsText();
        Assert.Equal("7", matchMaking.ProRoundsText.text);
    }

    /// <summary>
    /// Match-making for the pro tier fills the local half of the VS card, hides the gun item and
    /// cancel button, shows the opponent placeholder and triggers Hide on the lower menu; the
    /// camera then needs time to glide to its new spot.
    /// </summary>
    [Fact]
    public void Job03_MatchMakingMovesTheCameraToTheVSViewAndBack()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        matchMaking.BeginMatchMaking(MatchMode.Pro);
        Assert.Equal("Rami", UIManager.instance.LocalNameText.text);
        Assert.Equal("0.42s", UIManager.instance.LocalFastestKillText.text);
        Assert.False(ShopManager.instance.activeGunItem.activeSelf);
        Assert.False(UIManager.instance.CancelMatchButton.activeSelf);
        Assert.True(Find("OpponentLoading").activeSelf);
        Assert.Equal("Hide", UIManager.instance.LowerMenu.GetComponent<Animator>().lastTrigger);
        // Two seconds is 40 frames of 0.05 s, enough for the camera to come within 0.01 units of
        // the match-making position.
        Wait(2f);
        Assert.True(Vector3.Distance(Camera.main.transform.position, matchMaking.MatchMakingCameraPos.transform.position) < 0.01f);

        // Returning reverses the camera move, rolls the VS screen out and clears the match mode to
        // None.
        matchMaking.ReturnToMainCharacterPos();
        Wait(2f);
        Assert.True(Vector3.Distance(Camera.main.transform.position, ShopManager.instance.CameraCharacterPos.transform.position) < 0.01f);
        Assert.Equal("RollOut", matchMaking.VSScreen.GetComponent<Animator>().lastTrigger);
        Assert.Equal(MatchMode.None, matchMaking.CurrentMatchMode);
    }

    /// <summary>
    /// After 10 s the timer reads 00:20, so the countdown starts from 30 s and shows minutes and
    /// seconds. After 31 s in all it has reached zero: the timeout popup is up, the challenge flag
    /// is cleared, and the social panel and lower menu come back.
    /// </summary>
    [Fact]
    public void Job04_FriendChallengeCountsDownAndTimesOut()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        UIManager ui = UIManager.instance;
        matchMaking.BeginCustomChallengeMatchMaking("Sami");
        Assert.True(FriendsManager.instance.isFriendChallengeActive);
        Wait(10f);
        Assert.Equal("00:20", ui.MatchSpecsText.text);
        Wait(21f);
        Assert.Equal("00:00", ui.MatchSpecsText.text);
        Assert.True(ui.FriendlyTimeoutPopup.activeSelf);
        Assert.False(FriendsManager.instance.isFriendChallengeActive);
        Assert.True(ui.SocialAndFriendsMiddle.activeSelf);
        Assert.Equal("Rise", ui.LowerMenu.GetComponent<Animator>().lastTrigger);

        // A null friend name does not start the timeout.
        matchMaking.BeginCustomChallengeMatchMaking(null);
        Assert.False(matchMaking.BeginFriendlyMatchTimeout);
    }

    /// <summary>
    /// Finding an opponent fills the opponent's card, spawns the chosen character and weapon, stops
    /// the friendly timeout and, shortly after, charges the tier fee. The second half checks that a
    /// training match against the AI loads the battle scene without charging.
    /// </summary>
    [Fact]
    public void Job05_OpponentFoundShowsTheCardSpawnsTheCharacterAndTakesTheFee()
    {
        MatchMakingManager.instance.BeginCustomChallengeMatchMaking("Sami");
        MatchMakingManager.instance.CurrentMatchMode = MatchMode.Pro;
        // The fastest kill of 0f is shown as "--" below, and the last argument, 75, as the
        // opponent's gold.
        ParticipantsData.instance.FillOtherPlayerData("5A0D1E7C3B9F2002", "Sami", "sheriff", "rifle", 120, 44, 0f, 2600, 75);
        Assert.False(MatchMakingManager.instance.BeginFriendlyMatchTimeout);
        Assert.Equal("Sami", UIManager.instance.OpponentNameText.text);
        Assert.Equal("--", UIManager.instance.OpponentFastestKillText.text);
        Assert.Equal("75", UIManager.instance.OpponentGoldCountText.text);
        Assert.True(ParticipantsData.instance.OpponentAttsBox.activeSelf);
        GameObject opponent = Find("sheriff(Clone)");
        // Cast<Transform>() walks the children of the weapon hand's parent; exactly two rifle
        // clones must be among them.
        Assert.Equal(2, opponent.GetComponent<DisableRigidbodies>().WeaponHand.transform.parent.Cast<Transform>().Count(t => t.gameObject.name == "rifle(Clone)"));
        Wait(0.1f);
        // Gold drops from 20 to 10 because the pro fee of 10 is charged in gold by default, as the
        // fee rule test also shows.
        Assert.Equal(10, PlayFabManager.instance.GoldCount);

        TrainingManager.instance.IsTrainingActive = true;
        AIManager.instance.AIIsActive = true;
        ParticipantsData.instance.FillOtherPlayerData("5A0D1E7C3B9F2003", "Layla", "cowboy", "revolver", 88, 20, 0.55f, 300, 12);
        // 1.9 s is 38 frames and 2.1 s in all is 42, so the scene load lands between the two
        // marks, about 2 s after the opponent is found.
        Wait(1.9f);
        Assert.Equal(0, SceneManager.loadedScene);
        Wait(0.2f);
        Assert.Equal(1, SceneManager.loadedScene);
        // Gold stays at 10, so the training path took no fee.
        Assert.Equal(10, PlayFabManager.instance.GoldCount);
    }

    /// <summary>
    /// LoadScene starts the battle only when a room holds two players or the AI is active; a
    /// missing room or a room of one leaves scene 0.
    /// </summary>
    [Fact]
    public void Job06_SceneLoadsAgainstTheAIOrInARoomOfTwo()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        // With no room and no AI the call must return without loading, which the next assertion
        // also covers.
        matchMaking.LoadScene();
        PhotonNetwork.room = new Room { PlayerCount = 1 };
        matchMaking.LoadScene();
        Assert.Equal(0, SceneManager.loadedScene);
        PhotonNetwork.room.PlayerCount = 2;
        matchMaking.LoadScene();
        Assert.Equal(1, SceneManager.loadedScene);

        // The scene index is reset by hand so that the last assertion can only pass through the AI
        // path.
        SceneManager.loadedScene = 0;
        PhotonNetwork.room = null;
        AIManager.instance.AIIsActive = true;
        matchMaking.LoadScene();
        Assert.Equal(1, SceneManager.loadedScene);
    }

    /// <summary>
    /// CheckForNewStats turns the participant's battle flags into mission progress, one step per
    /// flag, and then clears them.
    /// </summary>
    [Fact]
    public void Job07_BattleStatsAdvanceTheirMissionsOncePerCheck()
    {
        ParticipantsData participants = ParticipantsData.instance;
        participants.MissionsKills = true;
        participants.MissionsHeadshots = 3;
        // A fastest kill of 0.3 s advances the first two draw tiers but not the third, whose limit
        // is lower.
        participants.MissionsFastestKill = 0.3f;
        participants.MissionsFriendlyKills = true;
        participants.MissionsFriendlyMatch = true;
        MissionsManager.instance.CheckForNewStats();
        Wait(0.1f);
        Assert.Equal("1/10", Card("Slinger").CompletionLimitText.text);
        Assert.Equal("3/25", Card("Bullseye").CompletionLimitText.text);
        Assert.Equal("1/5", Card("Friends").CompletionLimitText.text);
        Assert.Equal("1/3", Card("Friendly Match").CompletionLimitText.text);
        Assert.Equal("1/3", Card("Draw Master 1").CompletionLimitText.text);
        Assert.Equal("1/3", Card("Draw Master 2").CompletionLimitText.text);
        Assert.Equal("0/3", Card("Draw Master 3").CompletionLimitText.text);
        // The consumed flags are reset, so a second check would not count the same battle twice.
        Assert.False(participants.MissionsKills);
        Assert.Equal(0, participants.MissionsHeadshots);

        // UnloadData redraws the cards from stored progress without reading the pending kill flag,
        // so the count stays at 1/10; the missions badge is shown after it.
        participants.MissionsKills = true;
        MissionsManager.instance.UnloadData();
        Assert.Equal("1/10", Card("Slinger").CompletionLimitText.text);
        Assert.True(MissionsManager.instance.MissionsBadge.activeSelf);
    }

    /// <summary>
    /// Each friend trigger moves the card one step of five, so 4 of 5 fills the bar to 0.8. The
    /// fifth completes the card, swaps the bar for the collect button and glow, opens the side
    /// banner and marks progress entry 2 as notified.
    /// </summary>
    [Fact]
    public void Job08_MissionCardCompletesRestoresAndPaysOnce()
    {
        // The banner is hidden first, so its activation below can only come from this completion.
        UIManager.instance.MissionSideBannerObject.SetActive(false);
        MissionItem card = Card("Celebrity");
        for (int i = 0; i < 4; i++)
            MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.AddFriend);
        Assert.Equal("4/5", card.CompletionLimitText.text);
        Assert.Equal(0.8f, card.ProgressBar.fillAmount, 3);
        Assert.False(card.IsCompleted);
        MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.AddFriend);
        Assert.True(card.IsCompleted && card.CollectButton.activeSelf && card.Glow.activeSelf && !card.BarHolder.activeSelf);
        Assert.True(UIManager.instance.MissionSideBannerObject.activeSelf);
        Assert.Equal("Celebrity", UIManager.instance.MissionSideBannerObject.GetComponent<MissionCompletedSideBanner>().MissionTitle.text);
        Assert.True(MissionsProgress.instance.Missions[2].IsNotified);

        // Collecting twice pays once: gold rises from 20 to 30, by the card's reward of 10.
        card.Collect();
        card.Collect();
        Wait(0.1f);
        Assert.Equal(30, PlayFabManager.instance.GoldCount);
        Assert.True(card.CollectAnimatedObject.activeSelf && !card.CollectButton.activeSelf);

        // FillData redraws the card from the given values. A completed, uncollected card shows its
        // collect button, and an incomplete one shows its bar with the given count. The last call
        // sets the glow alpha to 173/255.
        card.FillData(true, false, true, 5);
        Assert.True(card.CollectButton.activeSelf);
        card.FillData(false, false, false, 2);
        Assert.Equal("2/5", card.CompletionLimitText.text);
        Assert.True(card.BarHolder.activeSelf && !card.Glow.activeSelf);
        card.FillData(true, true, true, 5);
        Assert.Equal(173f / 255f, card.Glow.GetComponent<UnityEngine.UI.Image>().color.a);
    }

    /// <summary>
    /// Share and follow credit their missions after a delay: not complete at 4.9 s (98 frames),
    /// complete by 5.1 s (102 frames).
    /// </summary>
    [Fact]
    public void Job09_ShareAndFollowCreditTheirMissionsFiveSecondsLater()
    {
        Card("Our Favourite").ShareTheGameButtonPressed();
        // The shared text is visible only through the captured log.
        Assert.Contains("How fast can you draw?\n #QuickGun\nhttps://example.com/game", log.ToString());
        Wait(4.9f);
        Assert.False(Card("Our Favourite").IsCompleted);
        Wait(0.2f);
        Assert.True(Card("Our Favourite").IsCompleted);

        // The assertion reads the OpenURL line from the log, since opening the page leaves no
        // other trace here.
        Card("Find Us").FollowUsOnInstagramButtonPressed();
        Assert.Contains("OpenURL: https://www.instagram.com/examplestudio/", log.ToString());
        Wait(5.1f);
        Assert.True(Card("Find Us").IsCompleted);
    }

    /// <summary>
    /// Progress is written to the account, wiped locally, then read back; each wait lets one
    /// backend call finish before the next step.
    /// </summary>
    [Fact]
    public void Job10_MissionsAreSavedToTheAccountAndReadBack()
    {
        MissionsProgress.instance.Missions[0].Progress = 4;
        PlayFabManager.instance.UpdateMissions();
        Wait(0.1f);
        MissionsProgress.instance.Missions[0].Progress = 0;
        PlayFabManager.instance.GetMissionsData();
        Wait(0.1f);
        Assert.Equal(4, MissionsProgress.instance.Missions[0].Progress);
        Assert.Equal("4/10", Card("Slinger").CompletionLimitText.text);
    }

    /// <summary>
    /// Gold starts at 20 from sign-in; adding 15 gives 35. Cash is the silver balance, and taking
    /// 100 leaves 400, so silver started at 500. The zero-gold add is made only after the first
    /// changes have landed.
    /// </summary>
    [Fact]
    public void Job11_CurrencyChangesTheBalancesOnTheBackend()
    {
        PlayFabManager.instance.AddCurrency(15, ShopData.CurrencyType.Gold, false, false);
        PlayFabManager.instance.SubtractCurrency(100, ShopData.CurrencyType.Cash, false);
        Wait(0.1f);
        PlayFabManager.instance.AddCurrency(0, ShopData.CurrencyType.Gold, false, false);
        Wait(0.1f);
        Assert.Equal(35, PlayFabManager.instance.GoldCount);
        Assert.Equal(400, PlayFabManager.instance.SilverCount);
    }

    /// <summary>
    /// An empty message posts nothing, so only one message is listed after the two sends. While
    /// chat is closed, a new message raises the badge. Opening chat shows the dimmer and clears the
    /// badge, which stays off for messages that arrive while it is open.
    /// </summary>
    [Fact]
    public void Job12_ChatSendsListsAndOpensAndCloses()
    {
        PhotonChatManager chat = PhotonChatManager.instance;
        Send(chat, "Hello");
        Assert.Equal("", chat.ChatInputField.text);
        Send(chat, "");
        Wait(0.1f);
        MessageItem mine = Messages().Single();
        Assert.Equal("Me", mine.PlayerDisplayNameText.text);
        Assert.Equal("Hello", mine.MessageBodyText.text);
        Assert.True(mine.IsMeBackground.activeSelf);
        Assert.True(chat.ChatBadge.activeSelf);

        chat.ChatButtonPressedEnter();
        Assert.True(chat.ChatObject.GetComponent<ChatDimmerTurnOffAnimationTrigger>().Dimmer.activeSelf);
        Assert.False(chat.ChatBadge.activeSelf);
        // A second chat client under another user id posts to the same channel, so its message
        // shows the sender's name and lacks the own-message background.
        ChatClient other = new ChatClient(null);
        other.Connect("", "v1.0", new AuthenticationValues("Sami"));
        other.PublishMessage("PublicLobby", "Hi Rami", false);
        // With Arabic as device language, the own-message label becomes the Arabic word expected
        // third in the list below.
        Application.systemLanguage = SystemLanguage.Arabic;
        Send(chat, "مرحبا");
        Wait(0.1f);
        Assert.Equal(new[] { "Me", "Sami", "انا" }, Messages().Select(m => m.PlayerDisplayNameText.text));
        Assert.False(Messages()[1].IsMeBackground.activeSelf);
        Assert.False(chat.ChatBadge.activeSelf);

        // Exit only fires the animation trigger; the dimmer stays until the animation's
        // TurnOffDimmer callback runs.
        chat.ChatButtonPressedExit();
        Assert.Equal("Exit", chat.ChatObject.GetComponent<Animator>().lastTrigger);
        chat.ChatObject.GetComponent<ChatDimmerTurnOffAnimationTrigger>().TurnOffDimmer();
        Assert.False(chat.ChatObject.GetComponent<ChatDimmerTurnOffAnimationTrigger>().Dimmer.activeSelf);
    }

    /// <summary>
    /// Fills both the text component and the input field, then finishes the edit before publishing.
    /// </summary>
    static void Send(PhotonChatManager chat, string message)
    {
        chat.EditedText.text = message;
        chat.ChatInputField.text = message;
        chat.DoneEditingMessage();
        chat.PublishMessageToChannel();
    }

    /// <summary>
    /// Tapping a message's info button looks the sender up: the other player shows 120 kills and 44
    /// deaths, and the own message shows the local account's 57 and 31.
    /// </summary>
    [Fact]
    public void Job13_PlayerInfoShowsAKnownPlayerAndLogsAnUnknownOne()
    {
        ChatClient other = new ChatClient(null);
        other.Connect("", "v1.0", new AuthenticationValues("Sami"));
        other.PublishMessage("PublicLobby", "Hi", false);
        ChatClient unknown = new ChatClient(null);
        unknown.Connect("", "v1.0", new AuthenticationValues("Ghost"));
        unknown.PublishMessage("PublicLobby", "Hey", false);
        Send(PhotonChatManager.instance, "Hello");
        Wait(0.1f);
        UIManager ui = UIManager.instance;

        Messages().Single(m => m.PlayerDisplayName == "Sami").MoreInfoAboutThePlayerButtonPressed();
        Wait(0.1f);
        Assert.True(ui.PlayerInfoPopup.activeSelf);
        Assert.Equal(new[] { "Sami", "120", "44" }, new[] { ui.PlayerInfoNameText.text, ui.PlayerInfoKillsText.text, ui.PlayerInfoDeathsText.text });

        Messages().Single(m => m.IsMe).MoreInfoAboutThePlayerButtonPressed();
        Wait(0.1f);
        Assert.Equal(new[] { "Rami", "57", "31" }, new[] { ui.PlayerInfoNameText.text, ui.PlayerInfoKillsText.text, ui.PlayerInfoDeathsText.text });

        // The popup is closed first, so its staying closed, together with the "User not found" log
        // line, shows that an unknown user opens nothing.
        ui.PlayerInfoPopup.SetActive(false);
        Messages().Single(m => m.PlayerDisplayName == "Ghost").MoreInfoAboutThePlayerButtonPressed();
        Wait(0.1f);
        Assert.False(ui.PlayerInfoPopup.activeSelf);
        Assert.Contains("User not found", log.ToString());
    }

    /// <summary>
    /// When the lower menu's animation finishes, it raises the edge-less menu and hides the VS
    /// screen, unless a VS transition is running, in which case it shows the VS screen. When the
    /// edge-less menu finishes, it raises the lower menu again.
    /// </summary>
    [Fact]
    public void Job14_AnimationCallbacksShowAndHideTheirObjects()
    {
        UIManager.instance.isVSTransition = false;
        UIManager.instance.LowerMenu.GetComponent<MenuUIAnimationTrigger>().AnimationFinished();
        Assert.Equal("Rise", Find("NoEdgeMenu").GetComponent<Animator>().lastTrigger);
        Assert.False(MatchMakingManager.instance.VSScreen.activeSelf);
        UIManager.instance.isVSTransition = true;
        UIManager.instance.LowerMenu.GetComponent<MenuUIAnimationTrigger>().AnimationFinished();
        Assert.True(MatchMakingManager.instance.VSScreen.activeSelf);

        Find("NoEdgeMenu").GetComponent<NoEdgeAnimationTrigger>().AnimationFinished();
        Assert.Equal("Rise", UIManager.instance.LowerMenu.GetComponent<Animator>().lastTrigger);

        // The emoji and movie dimmer callbacks each hide their own object.
        Find("Emoji").GetComponent<OnEmojiAnimationFinished>().OnEmojiAnimationFinishedCallback();
        Find("MovieDimmer").GetComponent<MovieDimmerF>().TurnOff();
        Assert.False(Find("Emoji").activeSelf || Find("MovieDimmer").activeSelf);

        // The side banner is already up after sign-in, with its English description; its end
        // trigger hides it.
        GameObject banner = UIManager.instance.MissionSideBannerObject;
        Assert.True(banner.activeSelf);
        Assert.True(MissionCompletedSideBanner.instance.DescEnglish.activeSelf && !MissionCompletedSideBanner.instance.DescArabic.activeSelf);
        banner.GetComponent<MissionSideBannerAnimationTrigger>().OnAnimationEndTrigger();
        Assert.False(banner.activeSelf);
    }

    /// <summary>
    /// Frame's last two arguments are mouse axes. Horizontal 2 turns yaw to 10°, and vertical -1
    /// pitches to 5°, so pitch follows the inverted vertical axis. Large inputs clamp pitch at 80°
    /// down and -80° up, which Euler angles report as 280°.
    /// </summary>
    [Fact]
    public void Job15_MouseLookTurnsWithPitchClamped()
    {
        Transform look = Find("MouseLookCamera").transform;
        EngineLoop.Frame(0.05f, 2f, -1f);
        Assert.Equal(10f, look.rotation.eulerAngles.y, 2);
        Assert.Equal(5f, look.rotation.eulerAngles.x, 2);
        EngineLoop.Frame(0.05f, 0f, -100f);
        Assert.Equal(80f, look.rotation.eulerAngles.x, 2);
        EngineLoop.Frame(0.05f, 0f, 100f);
        Assert.Equal(280f, look.rotation.eulerAngles.x, 2);
    }

    /// <summary>
    /// Each error type opens the popup with only its own text; showing another type hides the
    /// first.
    /// </summary>
    [Fact]
    public void Job16_NicknameErrorShowsOnlyThatErrorsText()
    {
        NicknameValidation validation = Find("NicknameValidation").GetComponent<NicknameValidation>();
        validation.DisplayErrorPopup(NicknameValidation.ErrorType.Length);
        Assert.True(validation.ErrorPopup.activeSelf && validation.LengthErrorObject.activeSelf && !validation.ExistErrorObject.activeSelf);
        validation.DisplayErrorPopup(NicknameValidation.ErrorType.Exist);
        Assert.True(!validation.LengthErrorObject.activeSelf && validation.ExistErrorObject.activeSelf);
    }

    /// <summary>
    /// After reloading scene 0 and rebuilding the menu, the match-making manager is the same object
    /// and each named manager exists once. The share manager is not kept across the load and gets a
    /// new instance.
    /// </summary>
    [Fact]
    public void Job17_PersistentManagersKeepOneCopyAcrossSceneLoads()
    {
        MatchMakingManager matchMaking = MatchMakingManager.instance;
        NativeShareManager share = NativeShareManager.Instance;
        SceneManager.LoadScene(0);
        MenuScene.Build();
        Wait(0.1f);
        Assert.Same(matchMaking, MatchMakingManager.instance);
        foreach (string manager in new[] { "Music", "PlayFabManager", "LeaderboardManager", "MatchMakingManager", "ParticipantsData", "MissionsManager", "MissionsProgress", "CustomRoomsManager" })
            Assert.Single(EngineLoop.objects, o => o.name == manager);
        Assert.NotSame(share, NativeShareManager.Instance);
        Assert.True(NativeShareManager.Instance != null);
    }
}
