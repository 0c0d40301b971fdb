/*
 * Holds the mission-complete banner's title text, fonts and description objects behind a static
 * instance. On Start it shows only the description matching the system language. MissionItem sets
 * the title and font before activating the banner, and the banner hides itself when its animation
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCompletedSideBanner : MonoBehaviour
{
    public static MissionCompletedSideBanner instance = null;

    public Text MissionTitle;
    public GameObject DescEnglish;
    public GameObject DescArabic;

    public Font ArabicFont;
    public Font EnglishFont;

    /// <summary>
    /// Keeps the first instance and destroys later copies. Unlike the match-making manager, it does
    /// not persist across scene loads.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            GameObject.Destroy(gameObject);
        }
    }

    private void Start()
    {
        if(Application.systemLanguage == SystemLanguage.Arabic)
        {
            DescEnglish.SetActive(false);
            DescArabic.SetActive(true);
        }
        else
        {
            DescArabic.SetActive(false);
            DescEnglish.SetActive(true);
        }
    }

}
