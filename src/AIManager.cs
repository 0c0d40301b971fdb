/*
 * Persistent singleton carrying the AI-active flag; the first copy to wake becomes instance and
 * later copies destroy their own object.
 */
using UnityEngine;

public class AIManager : MonoBehaviour
{
    public static AIManager instance = null;

    public bool AIIsActive = false;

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
