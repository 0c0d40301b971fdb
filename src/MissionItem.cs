/*
 * Drives one mission row: progress bar, collect button, glow and optional share or follow buttons,
 * each kept in step with the matching entries in MissionsProgress by Name. FillData sets the row
 * from saved state, UpdateValues adds progress and marks completion, and Collect grants the gold
 * reward once. Every progress or collect call ends by asking MissionsManager to recheck
 * uncollected missions.
 */
using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;


public class MissionItem : MonoBehaviour
{
    public string Name;
    public Text RewardText;
    public Text CompletionLimitText;
    public Image ProgressBar;
    public int Reward;
    public float ProgressNumber;
    public float Limit;
    public GameObject CollectButton;
    public GameObject CollectAnimatedObject;
    public GameObject Glow;
    public GameObject BarHolder;
    public bool IsCompleted;
    public bool IsCollected;
    public bool IsNotified;
    public GameObject ShareTheGameButton;
    public GameObject FollowUsButton;

    /// <summary>
    /// Copied from the last matching MissionsProgress entry when the mission completes, so a notice
    /// already recorded there also blocks the banner.
    /// </summary>
    bool IsNotifiedMissionProgressSide;

    /// <summary>
    /// Three exclusive looks: collected shows the finished state without animation, completed shows
    /// the collect button, and anything else shows progress.
    /// </summary>
    public void FillData(bool _isCompleted, bool _isCollected,bool _isNotified, int _progress)
    {
        IsCollected = _isCollected;
        IsCompleted = _isCompleted;
        IsNotified = _isNotified;
        ProgressNumber = _progress;

        if (IsCollected)
        {
            CollectEffects(false);

        }
        else if (IsCompleted)
        {
            
            CollectButton.SetActive(true);
            BarHolder.SetActive(false);
            Glow.SetActive(true);

            if (FollowUsButton != null)
            {
                FollowUsButton.SetActive(false);

            }
            if (ShareTheGameButton != null)
            {
                ShareTheGameButton.SetActive(false);

            }
        }
        else
        {
            // Rows with a share or follow button keep their bar holder hidden. The bar values are
            // still written below.
            if (ShareTheGameButton == null && FollowUsButton == null)
            {
                BarHolder.SetActive(true);
            }

            CollectButton.SetActive(false);
            CollectAnimatedObject.SetActive(false);
            Glow.SetActive(false);
            // Example: progress 3 with Limit 10 gives a fill of 0.3 and the text "3/10". A Limit
            // of 0 makes the float division give infinity or NaN rather than throw.
            ProgressBar.fillAmount = ProgressNumber / Limit;
            CompletionLimitText.text = ProgressNumber.ToString() + "/" + Limit.ToString();

        }

    }

    public void Collect()
    {
        // Requires completion and blocks a second payout. The recheck below runs even when the
        // guard fails.
        if (IsCompleted && !IsCollected)
        {
            CollectEffects();
            // Marks every progress entry with this Name, not just the first.
            foreach (var item in MissionsProgress.instance.Missions)
            {
                if (item.Name == Name)
                {
                    item.IsCollected = true;
                }
            }

            IsCollected = true;
            
            // The reward is always added as gold, whatever currency other parts of the game use.
            PlayFabManager.instance.AddCurrency(Reward, ShopData.CurrencyType.Gold, false, true);
        }
        MissionsManager.instance.CheckIfAnyRemainingUnCollectedMissions();
    }

    /// <summary>
    /// Any value that is not positive, including the default -1 and 0, adds exactly 1. Example: 3
    /// adds 3 and -1 adds 1.
    /// </summary>
    public void UpdateValues(int headshots = -1)
    {
        if (headshots > 0)
        {
            ProgressNumber += headshots;
        }
        else
        {
            ProgressNumber++;
        }

        ProgressBar.fillAmount = ProgressNumber / Limit;
        CompletionLimitText.text = ProgressNumber.ToString() + "/" + Limit.ToString();
        foreach (var item in MissionsProgress.instance.Missions)
        {
            if (item.Name == Name)
            {
                if (headshots > 0)
                {
                    item.Progress += headshots;
                }
                else
                {
                    item.Progress++;
                }
                    
            }
        }
        // Also runs again on every later call while progress stays at or past the limit. The
        // notify flags below stop the banner from repeating.
        if (ProgressNumber >= Limit)
        {
            foreach (var item in MissionsProgress.instance.Missions)
            {
                if (item.Name == Name)
                {
                    item.IsCompleted = true;
                }
            }

            IsCompleted = true;
            CollectButton.SetActive(true);
            BarHolder.SetActive(false);
            Glow.SetActive(true);

            foreach (var item in MissionsProgress.instance.Missions)
            {
                if (item.Name == Name)
                {
                    this.IsNotifiedMissionProgressSide = item.IsNotified;

                }
            }

            // Shown only when the banner exists and neither this row nor the progress entry is
            // already marked notified.
            if (UIManager.instance.MissionSideBannerObject != null && IsNotified == false && this.IsNotifiedMissionProgressSide == false)
            {
               
                MissionCompletedSideBanner MB = UIManager.instance.MissionSideBannerObject.GetComponent<MissionCompletedSideBanner>();
                if (Application.systemLanguage == SystemLanguage.Arabic)
                {
                    MB.MissionTitle.font = MB.ArabicFont;

                    // In Arabic, the banner copies the text of this row's own Arabic text
                    // component instead of Name.
                    MB.MissionTitle.GetComponent<SetArabicTextExample>().text = GetComponentInChildren<SetArabicTextExample>().text;
                    MB.MissionTitle.GetComponent<SetArabicTextExample>().enabled = true;

                    UIManager.instance.MissionSideBannerObject.SetActive(true);


                }
                else
                {
                    
                    MB.MissionTitle.font = MB.EnglishFont;
                    MB.MissionTitle.text = Name;

                    UIManager.instance.MissionSideBannerObject.SetActive(true);

                }
                foreach (var item in MissionsProgress.instance.Missions)
                {
                    if (item.Name == Name)
                    {
                        item.IsNotified = true;

                    }
                }
                // Set locally and in the progress list before saving through
                // PlayFabManager.UpdateMissions, so the banner shows once.
                IsNotified = true;
                PlayFabManager.instance.UpdateMissions();
            }

            if (FollowUsButton != null)
            {
                FollowUsButton.SetActive(false);

            }
            if (ShareTheGameButton != null)
            {
                ShareTheGameButton.SetActive(false);

            }
        }
        MissionsManager.instance.CheckIfAnyRemainingUnCollectedMissions();
    }

    /// <summary>
    /// The animation flag lets FillData restore a collected row silently, while Collect plays the
    /// animation.
    /// </summary>
    private void CollectEffects(bool _withAnimation = true)
    {
        CollectAnimatedObject.GetComponent<Animator>().enabled = _withAnimation;
        CollectAnimatedObject.SetActive(true);
        CollectButton.SetActive(false);
        BarHolder.SetActive(false);
        Glow.SetActive(true);
        Glow.GetComponent<Animator>().enabled = false;
        Image img = Glow.GetComponent<Image>();

        img.color = Color.black;
        // Turns the glow into a dim overlay: black at alpha 173/255, about 0.68.
        Color newColor = new Color(0, 0, 0, 173f / 255f);
        img.color = newColor;

        if (FollowUsButton != null)
        {
            FollowUsButton.SetActive(false);

        }
        if (ShareTheGameButton != null)
        {
            ShareTheGameButton.SetActive(false);

        }
    }

    public void ShareTheGameButtonPressed()
    {
        NativeShareManager.Instance.ShareNow();
        // Invoke looks the method up by its name string, so renaming UpdateValueShareWithDelay
        // silently stops the share progress. The 5-second delay credits progress after the share
        // call.
        Invoke("UpdateValueShareWithDelay", 5);
    }
    public void  FollowUsOnInstagramButtonPressed()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
        // Same string-based Invoke as the share button, so the follow method name must stay in
        // step with this string.
        Invoke("UpdateValueFolloweWithDelay", 5);
    }
    void UpdateValueShareWithDelay()
    {
        MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.Share, -1);
    }
    void UpdateValueFolloweWithDelay()
    {
        MissionsManager.instance.MissionTrigger(MissionsManager.MissionCatType.Instagram, -1);
    }
}
