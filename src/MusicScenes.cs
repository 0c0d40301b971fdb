/*
 * Keeps the first instance alive across scene loads and destroys any later copy, leaving instance
 * pointing at the first one.
 */
using UnityEngine;

public class MusicScenes : MonoBehaviour
{

    public static MusicScenes instance = null;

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
