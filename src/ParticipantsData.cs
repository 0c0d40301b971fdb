/*
 * Persistent singleton that holds the local and opponent participant records for a match and
 * drives the versus screen. When opponent data arrives, FillOtherPlayerData stops the
 * friendly-match timeout, copies the stats, spawns the opponent character with its gun, writes the
 * stats to the UI and hides the loading indicators. In training it only schedules a delayed scene
 * load. Otherwise it deducts the entry fee chosen by the current match mode or custom-room phase.
 * It also keeps per-match mission counters, which ResetMissionsStats restores to their starting
 * values.
 */
using System.Collections;
using UnityEngine;

public class ParticipantsData : MonoBehaviour
{
    /// <summary>
    /// Unique participants definition
    /// </summary>
    [System.Serializable]
    public class Participant
    {
        public string name;
        public string playfabID;
        /// <summary>
        /// Set from the shop entry that matches the opponent's item ID; its CharacterPrefab is what
        /// gets spawned for the opponent.
        /// </summary>
        public ShopData.Characters selectedCharacter;
        public ShopData.Guns selectedGun;
        public int kills;
        public int deaths;
        /// <summary>
        /// Measured in seconds; zero or below is displayed as -- rather than as a time.
        /// </summary>
        public float fastestKill;
        public int silverCount;
        public int goldCount;
    }

    public Participant LocalPlayer;
    public Participant OpponentPlayer;

    /// <summary>
    /// Shown while waiting for an opponent; ToggleOpponentLoading always sets these to the opposite
    /// state of OpponentAttsBox.
    /// </summary>
    public GameObject[] Loadings;
    public GameObject OpponentAttsBox;

    public GameObject OpponentCharacterPos;
    /// <summary>
    /// Character instance spawned at OpponentCharacterPos; AttachGunToOpponentCharacter reads its
    /// holster and hand markers from DisableRigidbodies.
    /// </summary>
    private GameObject OpponentCharacterPrefab;

    public static ParticipantsData instance = null;

    /// <summary>
    /// Gun copies from the last attach; they are destroyed before new ones are made, so repeated
    /// attaches do not stack guns.
    /// </summary>
    private GameObject tempHolster;
    private GameObject tempHand;


    void Awake()
    {
        // Runs before the duplicate check, so a duplicate is also marked persistent and then
        // destroyed in the same Awake.
        DontDestroyOnLoad(this.gameObject);
        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of ParticipantsData.
            Destroy(gameObject);
    }

    #region Local Missions Vars

    public int MissionsHeadshots = 0;
    public float MissionsFastestKill = 100000000; //just something very high so always kill shots are below the fastest kill Mission
    public bool MissionsKills = false;
    public bool MissionsFriendlyKills = false;
    public bool MissionsFriendlyMatch = false;

    public void ResetMissionsStats()
    {
        MissionsHeadshots = 0;
        // Uses the same sentinel as the field initializer, so a reset state matches a fresh one.
        MissionsFastestKill = 100000000;
        MissionsKills = false;
        MissionsFriendlyKills = false;
        MissionsFriendlyMatch = false;
    }
    #endregion

    public void FillOtherPlayerData(string _playfabID, string _displayName, string _characterID, string _gunID, int _kills, int _deaths, float _fastestKill, int _silverCount, int _goldCount)
    {
        //Disable Timeout because we found matching opponent
        MatchMakingManager.instance.BeginFriendlyMatchTimeout = false;
        MatchMakingManager.instance.FriendlyMatchTimer = 0f;


        //Fill the opponent variables and show them to the UI
        OpponentPlayer.name = _displayName;
        OpponentPlayer.playfabID = _playfabID;
        OpponentPlayer.kills = _kills;
        OpponentPlayer.deaths = _deaths;
        OpponentPlayer.fastestKill = _fastestKill;
        OpponentPlayer.silverCount = _silverCount;
        OpponentPlayer.goldCount = _goldCount;

        // Turns the received item ID strings into the shop entries whose prefabs are spawned next.
        OpponentPlayer.selectedCharacter = ShopManager.instance.GetCharacterWithItemID(_characterID);
        OpponentPlayer.selectedGun = ShopManager.instance.GetGunWithItemID(_gunID);

        Debug.Log("FillOtherPlayerData()");

        // Must come before the gun attach, which reads DisableRigidbodies from this new instance.
        OpponentCharacterPrefab = Instantiate(OpponentPlayer.selectedCharacter.CharacterPrefab, OpponentCharacterPos.transform.position, OpponentCharacterPos.transform.rotation);

        AttachGunToOpponentCharacter();

        //Recieved Opponent Name only if it's not empty
        if (!string.IsNullOrEmpty(OpponentPlayer.name))
        {
            // The name goes through ArabicFixer.Fix before display; an empty name leaves the
            // previous text in place.
            UIManager.instance.OpponentNameText.text = ArabicSupport.ArabicFixer.Fix(OpponentPlayer.name, false, false);
        }


        UIManager.instance.OpponentKillsText.text = OpponentPlayer.kills.ToString();
        UIManager.instance.OpponentDeathsText.text = OpponentPlayer.deaths.ToString();

        // Zero or less means no recorded kill time; for example 0 shows -- and 3.5 shows 3.5s.
        if (OpponentPlayer.fastestKill <= 0)
        {
            UIManager.instance.OpponentFastestKillText.text = "--";
        }
        else
        {
            UIManager.instance.OpponentFastestKillText.text = OpponentPlayer.fastestKill.ToString() + "s";
        }

        UIManager.instance.OpponentSilverCountText.text = OpponentPlayer.silverCount.ToString();
        UIManager.instance.OpponentGoldCountText.text = OpponentPlayer.goldCount.ToString();


        // Passing false hides the loading indicators and shows the opponent stats box.
        ToggleOpponentLoading(false);


        // Training skips all fee deduction and loads the scene after 2 seconds.
        if (TrainingManager.instance.IsTrainingActive)
        {
            Invoke("DelayedSceneLoad", 2f);
            return;
        }


        #region Fees Deduction on match start
        // Each mode's fee uses its configured currency code: ch deducts Cash, gd deducts Gold, and
        // any other code deducts nothing.
        switch (MatchMakingManager.instance.CurrentMatchMode)
        {
            case MatchMakingManager.MatchMode.Rockey:
                switch (MatchMakingManager.instance.RockeyFeesCurrency)
                {
                    case "ch":
                        DeductFees(MatchMakingManager.instance.RockeyFees, ShopData.CurrencyType.Cash);
                        break;
                    case "gd":
                        DeductFees(MatchMakingManager.instance.RockeyFees, ShopData.CurrencyType.Gold);
                        break;
                }
                break;
            case MatchMakingManager.MatchMode.Pro:
                switch (MatchMakingManager.instance.ProFeesCurrency)
                {
                    case "ch":
                        DeductFees(MatchMakingManager.instance.ProFees, ShopData.CurrencyType.Cash);
                        break;
                    case "gd":
                        DeductFees(MatchMakingManager.instance.ProFees, ShopData.CurrencyType.Gold);
                        break;
                }
                break;
            case MatchMakingManager.MatchMode.Newbie:
                switch (MatchMakingManager.instance.NewbieFeesCurrency)
                {
                    case "ch":
                        DeductFees(MatchMakingManager.instance.NewbieFees, ShopData.CurrencyType.Cash);
                        break;
                    case "gd":
                        DeductFees(MatchMakingManager.instance.NewbieFees, ShopData.CurrencyType.Gold);
                        break;
                }
                break;
            case MatchMakingManager.MatchMode.CustomRoom:
                switch (CustomRoomsManager.instance.CurrentPhase)
                {
                    // The room creator pays the fee and currency picked in the creation popup;
                    // SelectedCurrencyIsSilver maps to Cash.
                    case CustomRoomsManager.CustomRoomPhase.Creating:
                        MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.CreateRoom, -1);
                        CustomRoomCreation customRoomCreation = UIManager.instance.CustomRoomCreateionPopup.GetComponent<CustomRoomCreation>();

                        if(customRoomCreation.SelectedCurrencyIsSilver)
                        {
                            DeductFees(customRoomCreation.SelectedFees, ShopData.CurrencyType.Cash);
                        }
                        else
                        {
                            DeductFees(customRoomCreation.SelectedFees, ShopData.CurrencyType.Gold);
                        }
                        break;

                    // A joiner reads the fee from the current Photon room's custom properties, so
                    // nothing is deducted when not in a room.
                    case CustomRoomsManager.CustomRoomPhase.Joining:
                        Debug.Log("Joining - deduct");
                        MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.JoinRoom, -1);
                        if(PhotonNetwork.inRoom)
                        {
                            ExitGames.Client.Photon.Hashtable _RoomCustomProps = PhotonNetwork.room.CustomProperties;
                            // Defaults are Cash and a fee of 0, and they stay in effect when the
                            // matching key is absent.
                            bool _RoomCurrencyIsCash = true;
                            int _RoomFees = 0;

                            //Read the Currency
                            if (_RoomCustomProps.ContainsKey("s"))
                            {
                                // Only the exact string true selects Cash; any other value, such
                                // as false or True, selects Gold.
                                if (_RoomCustomProps["s"].ToString() == "true")
                                {
                                    _RoomCurrencyIsCash = true;
                                }
                                else
                                {
                                    _RoomCurrencyIsCash = false;
                                }
                            }
                            
                            //Read the Fees
                            if (_RoomCustomProps.ContainsKey("f"))
                            {
                                int _ParsedFees;
                                // A non-numeric or negative f leaves the fee at 0; for example, -5
                                // or abc deducts 0, while 20 deducts 20.
                                if (int.TryParse(_RoomCustomProps["f"].ToString(), out _ParsedFees) && _ParsedFees >= 0)
                                {
                                    _RoomFees = _ParsedFees;
                                }
                            }

                            if(_RoomCurrencyIsCash)
                            {
                                DeductFees(_RoomFees, ShopData.CurrencyType.Cash);
                            }
                            else
                            {
                                DeductFees(_RoomFees, ShopData.CurrencyType.Gold);
                            }
                        }  
                        break;
                }
                break;
            // Modes without a case above skip fees and load the scene after 2 seconds.
            default:
                Invoke("DelayedSceneLoad", 2f);
                break;
        }
        #endregion
    }

    /// <summary>
    /// Every fee path above ends here, passing true as the third argument to SubtractCurrency.
    /// </summary>
    public void DeductFees(int _amount, ShopData.CurrencyType _type)
    {
        PlayFabManager.instance.SubtractCurrency(_amount, _type, true);
    }

    /// <summary>
    /// Called only through Invoke by name, so any rename must also be made in those Invoke strings.
    /// </summary>
    void DelayedSceneLoad()
    {
        MatchMakingManager.instance.LoadScene();
    }

    /// <summary>
    /// Fills the local side of the versus UI with the same rules as the opponent side: an empty
    /// name is skipped and a fastest kill of 0 or less shows --.
    /// </summary>
    public void UpdateLocalPlayerVSData()
    {
        if (!string.IsNullOrEmpty(LocalPlayer.name))
        {
            UIManager.instance.LocalNameText.text = ArabicSupport.ArabicFixer.Fix(LocalPlayer.name, false, false);
        }

        UIManager.instance.LocalKillsText.text = LocalPlayer.kills.ToString();
        UIManager.instance.LocalDeathsText.text = LocalPlayer.deaths.ToString();
        if (LocalPlayer.fastestKill <= 0)
        {
            UIManager.instance.LocalFastestKillText.text = "--";
        }
        else
        {
            UIManager.instance.LocalFastestKillText.text = LocalPlayer.fastestKill.ToString() + "s";
        }


        UIManager.instance.LocalSilverCountText.text = LocalPlayer.silverCount.ToString();
        UIManager.instance.LocalGoldCountText.text = LocalPlayer.goldCount.ToString();
    }

    /// <summary>
    /// true shows every loading object and hides the stats box; false does the reverse.
    /// </summary>
    public void ToggleOpponentLoading(bool _toggle)
    {
        foreach (GameObject go in Loadings)
        {
            go.SetActive(_toggle);
        }

        OpponentAttsBox.SetActive(!_toggle);
    }

    public void AttachGunToOpponentCharacter()
    {
        // Returns early when either prefab is missing, leaving any guns attached earlier in place.
        if(this.OpponentPlayer.selectedGun.GunPrefab == null || this.OpponentPlayer.selectedCharacter.CharacterPrefab == null)
        {
            return;
        }

        // Holster and hand are marker objects; each gun copy takes a marker's pose and is parented
        // to that marker's parent.
        GameObject holsterRef = OpponentCharacterPrefab.GetComponent<DisableRigidbodies>().WeaponHolster;
        GameObject handRef = OpponentCharacterPrefab.GetComponent<DisableRigidbodies>().WeaponHand;

        if (tempHolster != null)
            Destroy(tempHolster);
        if (tempHand != null)
            Destroy(tempHand);

        tempHolster = Instantiate(OpponentPlayer.selectedGun.GunPrefab, holsterRef.transform.position, holsterRef.transform.rotation, holsterRef.transform.parent);
        tempHand = Instantiate(OpponentPlayer.selectedGun.GunPrefab, handRef.transform.position, handRef.transform.rotation, handRef.transform.parent);
        // Both slots get a copy, but only the hand copy is active, so the gun appears held.
        tempHolster.SetActive(false);
        tempHand.SetActive(true);
    }
}
