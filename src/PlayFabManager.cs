/*
 * Signs in on Start and, on success, copies the account's name, balances, kill and death
 * statistics and saved selections into public fields. It then starts the follow-up loads: title
 * data for match settings, leaderboards, mission stats and chat. These reach MatchMakingManager,
 * LeaderboardManager, MissionsManager and PhotonChatManager through their instance fields, so
 * those objects must be awake before login completes. Later calls save and reload mission progress
 * as JSON, change balances and look up another player for the info popup; every failure goes to
 * OnError, which only logs.
 */
using System.Collections.Generic;
using System.Globalization;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Persistent singleton for the signed-in account: signs in with the device's id, keeps the
/// account's figures and makes every backend call of the menu.
/// </summary>
public class PlayFabManager : MonoBehaviour
{
    public static PlayFabManager instance = null;

    public string PlayerDisplayName;
    public string PlayFabID;
    public int SilverCount;
    public int GoldCount;
    public int Kills;
    public int Deaths;
    public float FastestKill;
    public string SelectedCharacterID;
    public string SelectedGunID;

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

    void Start()
    {
        // CreateAccount makes a new account the first time a device signs in, and the info
        // parameters return profile, currencies and user data within the login result, so
        // OnLoginSuccess needs no further reads.
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            CustomId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetPlayerProfile = true, GetUserVirtualCurrency = true, GetUserData = true }
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnError);
    }

    void OnLoginSuccess(LoginResult _result)
    {
        PlayFabID = _result.PlayFabId;
        GetPlayerCombinedInfoResultPayload account = _result.InfoResultPayload;
        PlayerDisplayName = account.PlayerProfile.DisplayName;
        // TryGetValue writes 0 into the balance when the currency code is absent from the result.
        account.UserVirtualCurrency.TryGetValue(CurrencyCode(ShopData.CurrencyType.Cash), out SilverCount);
        account.UserVirtualCurrency.TryGetValue(CurrencyCode(ShopData.CurrencyType.Gold), out GoldCount);
        foreach (StatisticModel statistic in account.PlayerProfile.Statistics)
        {
            if (statistic.Name == "Kills")
                Kills = statistic.Value;
            else if (statistic.Name == "Deaths")
                Deaths = statistic.Value;
        }
        UserDataRecord record;
        // Selections and FastestKill are optional keys, and a missing key keeps the field's
        // current value. FastestKill is parsed with the invariant culture, so it must be stored
        // with a dot, e.g. 1.25.
        if (account.UserData.TryGetValue("Character", out record))
            SelectedCharacterID = record.Value;
        if (account.UserData.TryGetValue("Gun", out record))
            SelectedGunID = record.Value;
        if (account.UserData.TryGetValue("FastestKill", out record))
            FastestKill = float.Parse(record.Value, CultureInfo.InvariantCulture);

        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), OnTitleData, OnError);
        LeaderboardManager.instance.GetLeaderboards();
        MissionsManager.instance.CheckForNewStats();
        PhotonChatManager.instance.InitChatConnection();
    }

    void OnTitleData(GetTitleDataResult _result)
    {
        Dictionary<string, string> data = _result.Data;
        // Every listed key must be present; a missing one makes the indexer throw
        // KeyNotFoundException, and FillMatchAttributes is not called. Amounts are parsed as
        // integers, while currencies pass through as stored strings.
        MatchMakingManager.instance.FillMatchAttributes(int.Parse(data["ProFees"]), int.Parse(data["ProReward"]), int.Parse(data["RockeyFees"]), int.Parse(data["RockeyReward"]),
            data["ProFeesCurrency"], data["ProRewardCurrency"], data["RockeyFeesCurrency"], data["RockeyRewardCurrency"],
            int.Parse(data["NewbieFees"]), int.Parse(data["NewbieReward"]), data["NewbieFeesCurrency"], data["NewbieRewardCurrency"],
            int.Parse(data["FriendlyReward"]), data["FriendlyRewardCurrency"]);
    }

    /// <summary>
    /// Resolves the saved ids against the shop catalogue, so an id the catalogue lacks leaves
    /// selectedCharacter or selectedGun null. ShopManager and ParticipantsData must be awake, with
    /// LocalPlayer already created.
    /// </summary>
    public void FillLocalParticipantData()
    {
        ParticipantsData.Participant local = ParticipantsData.instance.LocalPlayer;
        local.name = PlayerDisplayName;
        local.playfabID = PlayFabID;
        local.selectedCharacter = ShopManager.instance.GetCharacterWithItemID(SelectedCharacterID);
        local.selectedGun = ShopManager.instance.GetGunWithItemID(SelectedGunID);
        local.kills = Kills;
        local.deaths = Deaths;
        local.fastestKill = FastestKill;
        local.silverCount = SilverCount;
        local.goldCount = GoldCount;

        ParticipantsData.instance.UpdateLocalPlayerVSData();
    }

    public void UpdateMissions()
    {
        // Stores the whole MissionsProgress component as JSON under the MissionsProgress key, the
        // same key OnMissionsData reads back.
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string> { { "MissionsProgress", JsonUtility.ToJson(MissionsProgress.instance) } }
        };
        PlayFabClientAPI.UpdateUserData(request, _result => Debug.Log("Missions saved"), OnError);
    }

    /// <summary>
    /// An account with no saved missions keeps the scene's list.
    /// </summary>
    public void GetMissionsData()
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), OnMissionsData, OnError);
    }

    void OnMissionsData(GetUserDataResult _result)
    {
        UserDataRecord record;
        if (_result.Data.TryGetValue("MissionsProgress", out record))
        {
            JsonUtility.FromJsonOverwrite(record.Value, MissionsProgress.instance);
        }
        // UnloadData runs whether or not saved data was found.
        MissionsManager.instance.UnloadData();
    }

    public void AddCurrency(int _amount, ShopData.CurrencyType _type, bool _flagA, bool _flagB)
    {
        // The request carries only the amount and currency code; the new balance is applied in
        // OnCurrencyChanged when the backend answers.
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest { VirtualCurrency = CurrencyCode(_type), Amount = _amount };
        PlayFabClientAPI.AddUserVirtualCurrency(request, OnCurrencyChanged, OnError);
    }

    public void SubtractCurrency(int _amount, ShopData.CurrencyType _type, bool _flagA)
    {
        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = CurrencyCode(_type), Amount = _amount };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, OnCurrencyChanged, OnError);
    }

    void OnCurrencyChanged(ModifyUserVirtualCurrencyResult _result)
    {
        // Any code other than GD is taken as silver.
        if (_result.VirtualCurrency == CurrencyCode(ShopData.CurrencyType.Gold))
            GoldCount = _result.Balance;
        else
            SilverCount = _result.Balance;
        Debug.Log("Balance " + _result.VirtualCurrency + ": " + _result.Balance);
    }

    string CurrencyCode(ShopData.CurrencyType _type)
    {
        // Gold maps to GD; Cash, the only other member, maps to CH.
        return _type == ShopData.CurrencyType.Gold ? "GD" : "CH";
    }

    /// <summary>
    /// An unknown name gets the backend's error and opens no popup.
    /// </summary>
    public void GetPlayerInfoByDisplayName(string _displayName)
    {
        // Two chained lookups: the display name yields the account id, and OnPlayerAccountFound
        // then asks for that id's profile.
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { TitleDisplayName = _displayName }, OnPlayerAccountFound, OnError);
    }

    void OnPlayerAccountFound(GetAccountInfoResult _result)
    {
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest { PlayFabId = _result.AccountInfo.PlayFabId }, OnPlayerInfo, OnError);
    }

    void OnPlayerInfo(GetPlayerProfileResult _result)
    {
        UIManager.instance.PlayerInfoNameText.text = ArabicSupport.ArabicFixer.Fix(_result.PlayerProfile.DisplayName, false, false);
        // The labels are reset to 0 first so a player with no Kills or Deaths statistic does not
        // show the previous player's numbers. The popup opens only after all three labels are
        // filled.
        UIManager.instance.PlayerInfoKillsText.text = "0";
        UIManager.instance.PlayerInfoDeathsText.text = "0";
        foreach (StatisticModel statistic in _result.PlayerProfile.Statistics)
        {
            if (statistic.Name == "Kills")
                UIManager.instance.PlayerInfoKillsText.text = statistic.Value.ToString();
            else if (statistic.Name == "Deaths")
                UIManager.instance.PlayerInfoDeathsText.text = statistic.Value.ToString();
        }
        UIManager.instance.PlayerInfoPopup.SetActive(true);
    }

    public void OnError(PlayFabError _error)
    {
        Debug.Log(_error.ErrorMessage);
    }
}
