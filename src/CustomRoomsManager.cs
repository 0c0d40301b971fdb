/*
 * Persistent singleton recording whether the custom-room flow is creating or joining a room; it
 * starts in Creating, and any later copy destroys itself in Awake.
 */
using UnityEngine;

public class CustomRoomsManager : MonoBehaviour
{
    public static CustomRoomsManager instance = null;

    public enum CustomRoomPhase
    {
        Creating,
        Joining
    }

    public CustomRoomPhase CurrentPhase = CustomRoomPhase.Creating;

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
