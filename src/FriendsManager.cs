/*
 * Persistent singleton holding the friend-challenge flag, which UIManager.CancelMatchMaking
 * resets; later copies destroy themselves on waking.
 */
using UnityEngine;

public class FriendsManager : MonoBehaviour
{
    public static FriendsManager instance = null;

    public bool isFriendChallengeActive = false;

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
}
