/*
 * Keeps references to menu objects and labels, filled in from the scene, that other managers show,
 * hide or fill through instance. Awake keeps the first copy and destroys later ones without
 * calling DontDestroyOnLoad, so each loaded menu scene brings its own. CancelMatchMaking moves the
 * camera back to the character spot through MatchMakingManager, clears the friend-challenge flag,
 * shows the social panel again and raises the lower menu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-local singleton holding the menu objects and labels that the managers switch and fill.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance = null;

    public GameObject RockeyFeesSilverIcon;
    public GameObject RockeyFeesGoldIcon;
    public GameObject RockeyRewardSilverIcon;
    public GameObject RockeyRewardGoldIcon;
    public GameObject ProFeesSilverIcon;
    public GameObject ProFeesGoldIcon;
    public GameObject ProRewardSilverIcon;
    public GameObject ProRewardGoldIcon;
    public GameObject NewbieFeesSilverIcon;
    public GameObject NewbieFeesGoldIcon;
    public GameObject NewbieRewardSilverIcon;
    public GameObject NewbieRewardGoldIcon;

    public GameObject CancelMatchButton;
    public GameObject LowerMenu;
    public GameObject SocialAndFriendsMiddle;
    public GameObject FriendlyTimeoutPopup;
    public GameObject MissionSideBannerObject;
    public GameObject CustomRoomCreateionPopup;

    public Text MatchSpecsText;
    public Text OpponentNameText;
    public Text OpponentKillsText;
    public Text OpponentDeathsText;
    public Text OpponentFastestKillText;
    public Text OpponentSilverCountText;
    public Text OpponentGoldCountText;
    public Text LocalNameText;
    public Text LocalKillsText;
    public Text LocalDeathsText;
    public Text LocalFastestKillText;
    public Text LocalSilverCountText;
    public Text LocalGoldCountText;

    public GameObject PlayerInfoPopup;
    public Text PlayerInfoNameText;
    public Text PlayerInfoKillsText;
    public Text PlayerInfoDeathsText;

    public bool isVSTransition;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Undoes what BeginMatchMaking and BeginCustomChallengeMatchMaking set on the menu.
    /// </summary>
    public void CancelMatchMaking()
    {
        // Needs MatchMakingManager and FriendsManager awake and an Animator on LowerMenu. If any
        // is missing, the call throws before the later steps run, so the menu is only partly
        // restored.
        MatchMakingManager.instance.ReturnToMainCharacterPos();
        FriendsManager.instance.isFriendChallengeActive = false;
        SocialAndFriendsMiddle.SetActive(true);
        LowerMenu.GetComponent<Animator>().SetTrigger("Rise");
    }
}
