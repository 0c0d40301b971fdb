/*
 * Persistent singleton holding whether training is active; the first instance to wake is kept and
 * any later one destroyed.
 */
using UnityEngine;

public class TrainingManager : MonoBehaviour
{
    public static TrainingManager instance = null;

    public bool IsTrainingActive = false;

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
