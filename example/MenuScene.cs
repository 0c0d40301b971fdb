/*
 * Builds the menu scene in code for the example host. Object creates each named GameObject and
 * records it in the named table, components are then attached to it, and the values a scene file
 * would hold are set. Wire fills a component's unset public GameObject and Text fields by looking
 * those names up, so each Wire call must come after the objects it should link to; an object made
 * later is not seen. Build resets the table on every call. It ends by filling the shop catalogue
 * and adding one mission card plus one progress entry per mission.
 */
using System.Collections.Generic;
using System.Reflection;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene from the real classes, as Unity loads it from the scene file: the
/// objects, their components and the values set in the inspector.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Parallel tables: index i of names, limits and rewards describes one mission, so all three
    /// must keep the same length (21) and order; e.g. index 1 is Bullseye with limit 25 and reward
    /// 20. The loop in Build runs over MissionNames.Length, so a shorter limits or rewards array
    /// throws.
    /// </summary>
    static readonly string[] MissionNames =
    {
        "Slinger", "Bullseye", "Celebrity", "First Gun", "First Character", "Our Favourite", "Find Us",
        "Friendly Match", "Friends", "Draw Master 1", "Draw Master 2", "Draw Master 3", "Create a room",
        "Join a room", "The Spinner", "Quick Gun Master 1", "Quick Gun Master 2", "Quick Gun Master 3",
        "Quick Gun Master 4", "Quick Gun Master 5", "Quick Gun King"
    };
    static readonly int[] MissionLimits = { 10, 25, 5, 1, 1, 1, 1, 3, 5, 3, 3, 3, 1, 1, 10, 1, 1, 1, 1, 1, 1 };
    static readonly int[] MissionRewards = { 10, 20, 10, 5, 5, 5, 5, 10, 10, 10, 20, 30, 5, 5, 10, 10, 20, 30, 40, 50, 100 };

    /// <summary>
    /// Maps a name to the last object created with it; Object overwrites duplicates, so later
    /// lookups and Wire get the newest one.
    /// </summary>
    static Dictionary<string, GameObject> named;

    public static void Build()
    {
        // A fresh table on each build keeps Wire from linking to objects left from an earlier
        // build of the scene.
        named = new Dictionary<string, GameObject>();

        Object("MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 1, -10);
        Object("CameraCharacterPos").transform.position = new Vector3(0, 1.2f, -7);
        GameObject matchMakingCameraPos = Object("MatchMakingCameraPos");
        matchMakingCameraPos.transform.position = new Vector3(6, 1.5f, -4);
        matchMakingCameraPos.transform.rotation = Quaternion.Euler(0, -35, 0);
        GameObject opponentCharacterPos = Object("OpponentCharacterPos");
        opponentCharacterPos.transform.position = new Vector3(8, 0, 0);
        opponentCharacterPos.transform.rotation = Quaternion.Euler(0, 180, 0);

        // Objects whose components or starting state the scripts rely on.
        GameObject lowerMenu = Object("LowerMenu");
        lowerMenu.AddComponent<Animator>();
        Object("NoEdgeMenu").AddComponent<Animator>();
        // Passing null, false makes an inactive object at the root, the starting state these
        // screens and popups need until a script shows them.
        Object("VSScreen", null, false).AddComponent<Animator>();
        Object("CustomRoomCreateionPopup", null, false).AddComponent<CustomRoomCreation>();
        Object("FriendlyTimeoutPopup", null, false);
        Object("MissionsBadge", null, false);
        Object("ChatBadge", null, false);
        Object("OpponentAttsBox", null, false);
        GameObject playerInfoPopup = Object("PlayerInfoPopup", null, false);
        // These Texts exist before Wire(UIManager) runs, so its PlayerInfo fields pick them up
        // instead of getting new objects.
        foreach (string label in new[] { "PlayerInfoNameText", "PlayerInfoKillsText", "PlayerInfoDeathsText" })
            Object(label, playerInfoPopup).AddComponent<Text>();
        GameObject errorPopup = Object("ErrorPopup", null, false);
        Object("LengthErrorObject", errorPopup);
        Object("ExistErrorObject", errorPopup);
        foreach (string icon in new[] { "Rockey", "Pro", "Newbie" })
        {
            Object(icon + "FeesGoldIcon", null, false);
            Object(icon + "RewardGoldIcon", null, false);
        }

        GameObject banner = Object("MissionSideBannerObject", null, false);
        banner.AddComponent<Animator>();
        banner.AddComponent<MissionSideBannerAnimationTrigger>();
        MissionCompletedSideBanner sideBanner = banner.AddComponent<MissionCompletedSideBanner>();
        sideBanner.MissionTitle = Object("MissionTitle", banner).AddComponent<Text>();
        // Left disabled so its Update, which rewrites the object's Text every frame, does not
        // overwrite whatever the title Text holds.
        sideBanner.MissionTitle.gameObject.AddComponent<SetArabicTextExample>().enabled = false;
        sideBanner.DescEnglish = Object("DescEnglish", banner);
        sideBanner.DescArabic = Object("DescArabic", banner);
        sideBanner.EnglishFont = new Font { name = "EnglishFont" };
        sideBanner.ArabicFont = new Font { name = "ArabicFont" };

        // The persistent managers.
        Object("Music").AddComponent<MusicScenes>();
        Object("PlayFabManager").AddComponent<PlayFabManager>();
        Object("LeaderboardManager").AddComponent<LeaderboardManager>();
        Object("FriendsManager").AddComponent<FriendsManager>();
        Object("AIManager").AddComponent<AIManager>();
        Object("TrainingManager").AddComponent<TrainingManager>();
        Object("CustomRoomsManager").AddComponent<CustomRoomsManager>();
        MatchMakingManager matchMaking = Wire(Object("MatchMakingManager").AddComponent<MatchMakingManager>());
        matchMaking.LerpingSpeed = 4;
        ParticipantsData participants = Wire(Object("ParticipantsData").AddComponent<ParticipantsData>());
        // Both participants are created here because PlayFabManager.FillLocalParticipantData
        // writes into LocalPlayer without creating it.
        participants.LocalPlayer = new ParticipantsData.Participant();
        participants.OpponentPlayer = new ParticipantsData.Participant();
        participants.Loadings = new[] { Object("OpponentLoading", null, false) };
        MissionsManager missions = Wire(Object("MissionsManager").AddComponent<MissionsManager>());
        // MissionsProgress is not wired; its Missions list is filled at the end of Build, in step
        // with the mission cards.
        MissionsProgress progress = Object("MissionsProgress").AddComponent<MissionsProgress>();

        // The scene-local ones.
        Wire(Object("UIManager").AddComponent<UIManager>());
        // Wire links ShopManager.CameraCharacterPos to the object placed at (0, 1.2, -7) above,
        // while activeGunItem has no match and gets a new empty object.
        ShopManager shop = Wire(Object("ShopManager").AddComponent<ShopManager>());
        Object("NativeShareManager").AddComponent<NativeShareManager>().GameSmartLink = "https://example.com/game";
        // LowerMainMenu is assigned before Wire, and Wire skips fields that already hold a value,
        // so it keeps pointing at LowerMenu.
        MenuUIAnimationTrigger menuTrigger = lowerMenu.AddComponent<MenuUIAnimationTrigger>();
        menuTrigger.LowerMainMenu = lowerMenu;
        Wire(menuTrigger);
        // Looked up by name so the trigger sits on the same object as the Animator added earlier.
        Wire(named["NoEdgeMenu"].AddComponent<NoEdgeAnimationTrigger>());
        Wire(Object("NicknameValidation").AddComponent<NicknameValidation>());
        Object("Emoji").AddComponent<OnEmojiAnimationFinished>();
        Object("MovieDimmer").AddComponent<MovieDimmerF>();
        GameObject mouseLookCamera = Object("MouseLookCamera");
        mouseLookCamera.AddComponent<Camera>();
        mouseLookCamera.AddComponent<MouseCamera>();

        BuildChat();

        // The shop's catalogue: blank placeholder prefabs kept under an inactive holder.
        GameObject prefabs = Object("Prefabs", null, false);
        // Each character gets a hips child holding the holster and hand slots, and is registered
        // under its id, so GetCharacterWithItemID("cowboy") finds this entry.
        foreach (string id in new[] { "cowboy", "sheriff" })
        {
            GameObject character = Object(id, prefabs);
            GameObject hips = Object(id + "Hips", character);
            DisableRigidbodies slots = character.AddComponent<DisableRigidbodies>();
            slots.WeaponHolster = Object(id + "Holster", hips);
            slots.WeaponHand = Object(id + "Hand", hips);
            shop.Characters.Add(new ShopData.Characters { ItemID = id, CharacterPrefab = character });
        }
        // Guns are empty objects under the inactive holder, found by GetGunWithItemID through
        // their id.
        foreach (string id in new[] { "revolver", "rifle" })
            shop.Guns.Add(new ShopData.Guns { ItemID = id, GunPrefab = Object(id, prefabs) });

        GameObject panel = Object("MissionsPanel");
        // Cards and progress entries are added in the same order, so index i of
        // missions.missionItems and of progress.Missions refers to the same mission.
        for (int i = 0; i < MissionNames.Length; i++)
        {
            // The Arabic name is a fixed Arabic prefix followed by the 1-based number; e.g. index
            // 0 ends in 1.
            string arabicName = "مهمة " + (i + 1);
            missions.missionItems.Add(MissionCard(panel, MissionNames[i], arabicName, MissionLimits[i], MissionRewards[i]));
            progress.Missions.Add(new MissionsProgress.MissionProgressItem { Name = MissionNames[i], ArabicName = arabicName, Limit = MissionLimits[i] });
        }
    }

    /// <summary>
    /// Builds the chat panel and its message template, then hands them to PhotonChatManager. The
    /// fields set here come before Wire, which then fills only the manager's remaining GameObject
    /// and Text fields.
    /// </summary>
    static void BuildChat()
    {
        GameObject chat = Object("Chat");
        chat.AddComponent<Animator>();
        // The dimmer is a separate inactive root object, not a child of Chat, so its visibility
        // does not follow the chat panel's.
        chat.AddComponent<ChatDimmerTurnOffAnimationTrigger>().Dimmer = Object("ChatDimmer", null, false);
        ScrollRect scroll = Object("ChatScroll", chat).AddComponent<ScrollRect>();
        scroll.verticalScrollbar = Object("ChatScrollbar", chat).AddComponent<Scrollbar>();

        // The template stays inactive inside the scroll view and is excluded from layout, so it
        // neither shows nor takes space while serving as MessageItemTemplate.
        GameObject template = Object("MessageItem", scroll.gameObject, false);
        MessageItem message = template.AddComponent<MessageItem>();
        message.PlayerDisplayNameText = Object("MessageSender", template).AddComponent<Text>();
        message.MessageBodyText = Object("MessageBody", template).AddComponent<Text>();
        message.IsMeBackground = Object("IsMeBackground", template, false);
        template.AddComponent<LayoutElement>().ignoreLayout = true;

        PhotonChatManager chatManager = Object("PhotonChatManager").AddComponent<PhotonChatManager>();
        chatManager.ChatObject = chat;
        chatManager.MessageItemTemplate = template;
        chatManager.ChatScrollChat = scroll;
        chatManager.ChatInputField = Object("ChatInputField", chat).AddComponent<InputField>();
        chatManager.EditedText = Object("EditedText", chatManager.ChatInputField.gameObject).AddComponent<Text>();
        Wire(chatManager);
    }

    /// <summary>
    /// Builds one mission card under the panel and returns its MissionItem. Child names start with
    /// the mission name minus spaces, e.g. First Gun gives FirstGunReward, FirstGunTitle and
    /// FirstGunBar, which keeps them distinct in the named table across cards.
    /// </summary>
    static MissionItem MissionCard(GameObject panel, string name, string arabicName, int limit, int reward)
    {
        string key = name.Replace(" ", "");
        GameObject card = Object(key, panel);
        MissionItem item = card.AddComponent<MissionItem>();
        item.Name = name;
        item.Limit = limit;
        item.Reward = reward;
        item.RewardText = Object(key + "Reward", card).AddComponent<Text>();
        // The reward label holds the plain number, e.g. 20 for Bullseye.
        item.RewardText.text = reward.ToString();
        Object(key + "Title", card).AddComponent<Text>().text = name;
        Object(key + "ArabicTitle", card).AddComponent<Text>();
        // The ArabicTitle object is fetched back from the table to add the component whose Update
        // keeps writing arabicName into its Text.
        named[key + "ArabicTitle"].AddComponent<SetArabicTextExample>().text = arabicName;
        item.BarHolder = Object(key + "Bar", card);
        // The fill image and progress label sit inside the bar holder, so deactivating BarHolder
        // hides both.
        item.ProgressBar = Object(key + "Fill", item.BarHolder).AddComponent<Image>();
        item.CompletionLimitText = Object(key + "Progress", item.BarHolder).AddComponent<Text>();
        // Collect button, collected animation and glow start inactive on every card.
        item.CollectButton = Object(key + "Collect", card, false);
        item.CollectAnimatedObject = Object(key + "Collected", card, false);
        item.CollectAnimatedObject.AddComponent<Animator>();
        item.Glow = Object(key + "Glow", card, false);
        item.Glow.AddComponent<Animator>();
        item.Glow.AddComponent<Image>();
        // Only these two cards get a share or follow button; on every other card those fields stay
        // null.
        if (name == "Our Favourite")
            item.ShareTheGameButton = Object(key + "Share", card);
        if (name == "Find Us")
            item.FollowUsButton = Object(key + "Follow", card);
        return item;
    }

    /// <summary>
    /// Sets the active state, parents the object under parent when one is given, and records it in
    /// named, replacing any earlier entry of that name.
    /// </summary>
    static GameObject Object(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
            go.transform.parent = parent.transform;
        named[name] = go;
        return go;
    }

    /// <summary>
    /// Points each unset GameObject or Text field at the scene object of the field's name, as the
    /// inspector would, making the object where the scene has none yet.
    /// </summary>
    static T Wire<T>(T component) where T : Component
    {
        // DeclaredOnly leaves out public fields inherited from a base class, so only the
        // component's own fields are linked.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            bool isText = field.FieldType == typeof(Text);
            // Only GameObject or Text fields that are still null are touched; anything already
            // assigned is left alone.
            if ((field.FieldType != typeof(GameObject) && !isText) || field.GetValue(component) != null)
                continue;
            GameObject go;
            // A missing name creates an active root object, which also enters the table for later
            // lookups and Wire calls.
            if (!named.TryGetValue(field.Name, out go))
                go = Object(field.Name);
            // For a Text field, the object's existing Text is reused, or a new one is added; e.g.
            // PlayerInfoNameText reuses the Text made under PlayerInfoPopup.
            field.SetValue(component, isText ? (object)(go.GetComponent<Text>() ?? go.AddComponent<Text>()) : go);
        }
        return component;
    }
}
