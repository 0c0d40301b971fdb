/*
 * Runs the match-making step of the menu: it holds each mode's entry fee, reward, currency and
 * round count, shows them in UI texts and icons, and moves the main camera between the character
 * view and the match-making view. BeginMatchMaking and BeginCustomChallengeMatchMaking start the
 * move towards MatchMakingCameraPos, and ReturnToMainCharacterPos starts the move back. Both moves
 * share startTime and journeyLength, and each start clears the other flag so only one move runs.
 * Update advances whichever move is active and counts down the friendly-challenge timer, which
 * cancels match making when it reaches zero. LoadScene then starts the game scene locally against
 * the AI or through Photon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MatchMakingManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set by the first Awake; later copies destroy themselves, so other scripts
    /// reach the surviving object through it.
    /// </summary>
    public static MatchMakingManager instance = null;

    public enum MatchMode
    {
        Rockey,
        Pro,
        Newbie,
        CustomRoom,
        None
    }

    /// <summary>
    /// Filled by FillMatchAttributes. The amounts go into the matching Text fields, and each
    /// currency string picks a silver or gold icon.
    /// </summary>
    public int ProFees = 0; 
    public int ProRewared = 0;
    public int RockeyFees = 0;
    public int RockeyRewared = 0;
    public int NewbieFees = 0; 
    public int NewbieReward = 0;
    public int FriendlyReward = 0;
    public string ProFeesCurrency;
    public string ProRewardCurrency;
    public string RockeyFeesCurrency;
    public string RockeyRewardCurrency;
    public string NewbieFeesCurrency;
    public string NewbieRewardCurrency;
    public string FriendlyRewardCurrecy;

    /// <summary>
    /// Scales elapsed seconds into distance covered in Update, so it acts as world units per second
    /// measured against journeyLength.
    /// </summary>
    public float LerpingSpeed = 1;

    public Text ProFeesText;
    public Text ProRewaredText;
    public Text RockeyFeesText;
    public Text RockeyRewaredText;
    public Text NewbieFeesText;
    public Text NewbieRewardText;

    public MatchMode CurrentMatchMode = MatchMode.None;

    public GameObject MatchMakingCameraPos;
    public GameObject OpponentCharacterPos;
    public GameObject VSScreen;

    bool isTranslateToMatchMaking; // trigger to begin movement for attachment
    /// <summary>
    /// Set by ReturnToMainCharacterPos and cleared by either start method or by Update once the
    /// return move is far enough along.
    /// </summary>
    bool isTranslateToMainCharacterPos;
    float startTime; // sets the time when the movement was started
    float journeyLength; // the full length of the movement
    /// <summary>
    /// Set only when BeginCustomChallengeMatchMaking gets a non-null name, and nothing in this
    /// class clears it.
    /// </summary>
    public string CustomChallengeTargetName = null;
    /// <summary>
    /// While true, Update counts FriendlyMatchTimer down from FriendlyMatchTimeout and writes it as
    /// mm:ss. A null player name never turns it on.
    /// </summary>
    public bool BeginFriendlyMatchTimeout = false;
    public float FriendlyMatchTimer = 30;
    public float FriendlyMatchTimeout = 30;

    /// <summary>
    /// UpdateRoundsText shows only the Pro, Rookie and Newbie counts. FriendlyRounds is not
    /// displayed by this class.
    /// </summary>
    public int ProRounds = 5;
    public int RookieRounds = 3;
    public int FriendlyRounds = 3;
    public int NewbieRounds = 3;

    public Text ProRoundsText;
    public Text RookieRoundsText;
    public Text NewbieRoundsText;


    private void Awake()
    {
        // Runs before the duplicate check, so the first instance survives scene loads and any
        // later copy is still marked and then destroyed.
        DontDestroyOnLoad(gameObject);

        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            GameObject.Destroy(gameObject);
        }
    }
    /// <summary>
    /// Assumes all three round Text references are assigned. A missing one throws
    /// NullReferenceException.
    /// </summary>
    public void UpdateRoundsText()
    {
        ProRoundsText.text = ProRounds.ToString();
        RookieRoundsText.text = RookieRounds.ToString();
        NewbieRoundsText.text = NewbieRounds.ToString();
    }
    /// <summary>
    /// Stores every fee, reward and currency code, then writes the amounts to the UI and switches
    /// the icons. Call it before RefreshMatchAttributes, which only redraws from these stored
    /// fields.
    /// </summary>
    public void FillMatchAttributes(int _proFees, int _proRewared,int _rockeyFees, int _rockeyRewared, string _proFeesCurrency, string _proRewardCurrency,  string _rockeyFeesCurrency, string _rockeyRewardCurrency, int _newbieFees, int _newbieReward, string _newbieFeesCurrency, string _newbieRewardCurrency, int _friendlyReward, string _friendlyRewardCurrency)
    {
        ProFees = _proFees;
        ProRewared = _proRewared;
        RockeyFees = _rockeyFees;
        RockeyRewared = _rockeyRewared;
        ProFeesCurrency = _proFeesCurrency;
        ProRewardCurrency = _proRewardCurrency;
        RockeyFeesCurrency = _rockeyFeesCurrency;
        RockeyRewardCurrency = _rockeyRewardCurrency;
        NewbieFees = _newbieFees;
        NewbieReward = _newbieReward;
        NewbieFeesCurrency = _newbieFeesCurrency;
        NewbieRewardCurrency = _newbieRewardCurrency;
        FriendlyReward = _friendlyReward;
        FriendlyRewardCurrecy = _friendlyRewardCurrency;

        ProFeesText.text = ProFees.ToString();
        ProRewaredText.text = ProRewared.ToString();
        RockeyFeesText.text = RockeyFees.ToString();
        RockeyRewaredText.text = RockeyRewared.ToString();
        NewbieFeesText.text = NewbieFees.ToString();
        NewbieRewardText.text = NewbieReward.ToString();
        // "ch" turns on the silver icon and "gd" the gold one. Any other code, including null,
        // matches no case and leaves both icons as they were.
        switch (_rockeyFeesCurrency)
        {
            case "ch":

                UIManager.instance.RockeyFeesSilverIcon.SetActive(true);
                UIManager.instance.RockeyFeesGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.RockeyFeesSilverIcon.SetActive(false);
                UIManager.instance.RockeyFeesGoldIcon.SetActive(true);

                break;
        }
        switch (_rockeyRewardCurrency)
        {
            case "ch":
               
                UIManager.instance.RockeyRewardSilverIcon.SetActive(true);
                UIManager.instance.RockeyRewardGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.RockeyRewardSilverIcon.SetActive(false);
                UIManager.instance.RockeyRewardGoldIcon.SetActive(true);

                break;
        }
        switch (_proFeesCurrency)
        {
            case "ch":

                UIManager.instance.ProFeesSilverIcon.SetActive(true);
                UIManager.instance.ProFeesGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.ProFeesSilverIcon.SetActive(false);
                UIManager.instance.ProFeesGoldIcon.SetActive(true);

                break;
        }
        switch (_proRewardCurrency)
        {
            case "ch":
                UIManager.instance.ProRewardSilverIcon.SetActive(true);

                UIManager.instance.ProRewardGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.ProRewardSilverIcon.SetActive(false);
                UIManager.instance.ProRewardGoldIcon.SetActive(true);

                break;
        }

        switch (_newbieFeesCurrency)
        {
            case "ch":
                UIManager.instance.NewbieFeesSilverIcon.SetActive(true);

                UIManager.instance.NewbieFeesGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.NewbieFeesSilverIcon.SetActive(false);
                UIManager.instance.NewbieFeesGoldIcon.SetActive(true);

                break;
        }
        switch (_newbieRewardCurrency)
        {
            case "ch":

                UIManager.instance.NewbieRewardSilverIcon.SetActive(true);
                UIManager.instance.NewbieRewardGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.NewbieRewardSilverIcon.SetActive(false);
                UIManager.instance.NewbieRewardGoldIcon.SetActive(true);

                break;
        }
        // Round counts are refreshed here because they are shown on the same panel, even though no
        // round values are passed in.
        UpdateRoundsText();
    }

    /// <summary>
    /// Redraws the amounts and currency icons from the stored fields. Unlike FillMatchAttributes,
    /// it does not touch the round texts.
    /// </summary>
    public void RefreshMatchAttributes()
    {
        ProFeesText.text = ProFees.ToString();
        ProRewaredText.text = ProRewared.ToString();
        RockeyFeesText.text = RockeyFees.ToString();
        RockeyRewaredText.text = RockeyRewared.ToString();
        NewbieFeesText.text = NewbieFees.ToString();
        NewbieRewardText.text = NewbieReward.ToString();

        switch (RockeyFeesCurrency)
        {
            case "ch":

                UIManager.instance.RockeyFeesSilverIcon.SetActive(true);
                UIManager.instance.RockeyFeesGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.RockeyFeesSilverIcon.SetActive(false);
                UIManager.instance.RockeyFeesGoldIcon.SetActive(true);

                break;
        }
        switch (RockeyRewardCurrency)
        {
            case "ch":

                UIManager.instance.RockeyRewardSilverIcon.SetActive(true);
                UIManager.instance.RockeyRewardGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.RockeyRewardSilverIcon.SetActive(false);
                UIManager.instance.RockeyRewardGoldIcon.SetActive(true);

                break;
        }
        switch (ProFeesCurrency)
        {
            case "ch":

                UIManager.instance.ProFeesSilverIcon.SetActive(true);
                UIManager.instance.ProFeesGoldIcon.SetActive(false);
                break;
            case "gd":
                UIManager.instance.ProFeesSilverIcon.SetActive(false);
                UIManager.instance.ProFeesGoldIcon.SetActive(true);

                break;
        }
        switch (ProRewardCurrency)
        {
            case "ch":

                UIManager.instance.ProRewardSilverIcon.SetActive(true);
                UIManager.instance.ProRewardGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.ProRewardSilverIcon.SetActive(false);
                UIManager.instance.ProRewardGoldIcon.SetActive(true);

                break;
        }

        switch (NewbieFeesCurrency)
        {
            case "ch":

                UIManager.instance.NewbieFeesSilverIcon.SetActive(true);
                UIManager.instance.NewbieFeesGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.NewbieFeesSilverIcon.SetActive(false);
                UIManager.instance.NewbieFeesGoldIcon.SetActive(true);

                break;
        }
        switch (NewbieRewardCurrency)
        {
            case "ch":
                UIManager.instance.NewbieRewardSilverIcon.SetActive(true);
                UIManager.instance.NewbieRewardGoldIcon.SetActive(false);

                break;
            case "gd":
                UIManager.instance.NewbieRewardSilverIcon.SetActive(false);
                UIManager.instance.NewbieRewardGoldIcon.SetActive(true);

                break;
        }
    }

    /// <summary>
    /// The guard makes a repeat call during the outbound move skip the setup and restart of the
    /// camera move. Only CurrentMatchMode changes then.
    /// </summary>
    public void BeginMatchMaking(MatchMode _matchMode)
    {
        if (!isTranslateToMatchMaking)
        {
            PlayFabManager.instance.FillLocalParticipantData();
            
            ShopManager.instance.activeGunItem.SetActive(false);
            ParticipantsData.instance.ToggleOpponentLoading(true);

            // Resetting startTime restarts the fraction in Update from zero for the new move.
            startTime = Time.time;
            // The distance is taken once here and divides elapsed travel in Update; if the camera
            // already sits at the target it is zero and Update takes the whole fraction at once.
            journeyLength = Vector3.Distance(Camera.main.transform.position, MatchMakingCameraPos.transform.position);
            // Clearing the return flag stops a return move that is still running, so Update drives
            // the camera only towards MatchMakingCameraPos.
            isTranslateToMainCharacterPos = false;
            isTranslateToMatchMaking = true;

            // MenuUIAnimationTrigger reads this flag when the lower-menu animation ends and shows
            // the VS screen instead of raising the no-edge menu.
            UIManager.instance.isVSTransition = true;

            UIManager.instance.CancelMatchButton.SetActive(false);
            UIManager.instance.LowerMenu.GetComponent<Animator>().SetTrigger("Hide");
        }
        // Set outside the guard, so the latest requested mode wins even while the camera is
        // already moving.
        CurrentMatchMode = _matchMode;
    }

    /// <summary>
    /// Guarded by the return flag, which Update clears once the fraction reaches 0.7, so a call
    /// after a finished return starts a new move.
    /// </summary>
    public void ReturnToMainCharacterPos()
    {
        if (!isTranslateToMainCharacterPos)
        {

            UIManager.instance.isVSTransition = false;
            startTime = Time.time;

            ShopManager.instance.activeGunItem.SetActive(true);

            // Measured from wherever the camera is now, which may be part-way through an outbound
            // move.
            journeyLength = Vector3.Distance(Camera.main.transform.position, ShopManager.instance.CameraCharacterPos.transform.position);
            isTranslateToMatchMaking = false;
            isTranslateToMainCharacterPos = true;
            VSScreen.GetComponent<Animator>().SetTrigger("RollOut");
        }
        // These two resets run even when the guard skips the move, so a pending friendly-match
        // countdown always stops here.
        BeginFriendlyMatchTimeout = false;
        CurrentMatchMode = MatchMode.None;
    }

    public void BeginCustomChallengeMatchMaking(string _playerName)
    {
        // The flag is set before any check, so it becomes true even when the name is null and no
        // timer starts.
        FriendsManager.instance.isFriendChallengeActive = true;

        // A null name keeps the previous CustomChallengeTargetName and leaves the countdown off.
        if (_playerName != null)
        {
            CustomChallengeTargetName = _playerName;
            FriendlyMatchTimer = FriendlyMatchTimeout;
            BeginFriendlyMatchTimeout = true;
        }

        // Same outbound setup as BeginMatchMaking, but it also hides the social panel. It leaves
        // CurrentMatchMode and the cancel button unchanged.
        if (!isTranslateToMatchMaking)
        {
           
            PlayFabManager.instance.FillLocalParticipantData();

            ShopManager.instance.activeGunItem.SetActive(false);
            ParticipantsData.instance.ToggleOpponentLoading(true);

            startTime = Time.time;
            journeyLength = Vector3.Distance(Camera.main.transform.position, MatchMakingCameraPos.transform.position);
            isTranslateToMainCharacterPos = false;
            isTranslateToMatchMaking = true;

            UIManager.instance.SocialAndFriendsMiddle.SetActive(false);
            UIManager.instance.isVSTransition = true;
            UIManager.instance.LowerMenu.GetComponent<Animator>().SetTrigger("Hide");

        }
    }

    

    /// <summary>
    /// Each frame moves the camera with the fraction of elapsed time over journey length, then runs
    /// the friendly-match countdown.
    /// </summary>
    private void Update()
    {
        if (isTranslateToMatchMaking)
        {
            float distCovered = (Time.time - startTime) * LerpingSpeed; // the speed multiplied by the time the movement started
            float fracJourney = journeyLength > 0 ? distCovered / journeyLength : 1; // current distance relative to the remaining distance

            Debug.Log(fracJourney);

            // Example: LerpingSpeed 1 and journeyLength 10 give 0.2 after 2 s. At 7 s the fraction
            // reaches 0.7, and this frame is the last move applied.
            if (fracJourney >= 0.7f)
            {
                isTranslateToMatchMaking = false; // set to false to stop executing
            }

            // The lerp starts from the current position each frame, so the camera eases in
            // quickly. On the last frame it ends close to the target but not necessarily on it.
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, MatchMakingCameraPos.transform.position, fracJourney); // perform lerp
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, MatchMakingCameraPos.transform.rotation, fracJourney); // perform lerp
        }
        // Mirrors the outbound block. The target is read from ShopManager each frame, so moving
        // that object during the trip changes the end point.
        if (isTranslateToMainCharacterPos)
        {
            float distCovered = (Time.time - startTime) * LerpingSpeed; // the speed multiplied by the time the movement started
            float fracJourney = journeyLength > 0 ? distCovered / journeyLength : 1; // current distance relative to the remaining distance
            if (fracJourney >= 0.7f)
            {
                isTranslateToMainCharacterPos = false; // set to false to stop executing
            }
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, ShopManager.instance.CameraCharacterPos.transform.position, fracJourney); // perform lerp
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, ShopManager.instance.CameraCharacterPos.transform.rotation, fracJourney); // perform lerp

        }

        if (BeginFriendlyMatchTimeout)
        {
            // Frame time is subtracted, so the countdown follows Unity's scaled time.
            FriendlyMatchTimer -= Time.deltaTime;
            // On expiry the timer is clamped to 0 before the text is written below, so the display
            // ends on "00:00" in the same frame the timeout fires.
            if(FriendlyMatchTimer <= 0)
            {
                FriendlyMatchTimer = 0;
                BeginFriendlyMatchTimeout = false;
                FriendlyMatchTimedout();
            }

            // Example: 75.4 seconds left shows "01:15"; the time is rounded to whole seconds first,
            // so 59.6 seconds shows "01:00".
            UIManager.instance.MatchSpecsText.text = Mathf.Floor(Mathf.Round(FriendlyMatchTimer) / 60).ToString("00") + ":" + (Mathf.Round(FriendlyMatchTimer) % 60).ToString("00");
        }
    }

 

    /// <summary>
    /// With the AI active, scene 1 loads locally. Otherwise scene 1 loads through Photon only when
    /// in a room with at least two players, and in any other case nothing happens.
    /// </summary>
    public void LoadScene()
    {
        if(AIManager.instance.AIIsActive)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            if ( PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount >= 2)
            {
                PhotonNetwork.LoadLevel(1);
            }
        }
    }

    /// <summary>
    /// Called from Update when the countdown ends. It cancels match making through UIManager and
    /// then shows the timeout popup.
    /// </summary>
    public void FriendlyMatchTimedout()
    {
        UIManager.instance.CancelMatchMaking();
        UIManager.instance.FriendlyTimeoutPopup.SetActive(true);
    }
}
