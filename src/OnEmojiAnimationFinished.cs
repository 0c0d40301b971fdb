/*
 * Hides its own game object whenever this callback is invoked.
 */
using UnityEngine;

public class OnEmojiAnimationFinished : MonoBehaviour
{   
    public void OnEmojiAnimationFinishedCallback()
    {
        this.gameObject.SetActive(false);
    }
}
