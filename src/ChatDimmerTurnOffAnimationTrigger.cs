using UnityEngine;

public class ChatDimmerTurnOffAnimationTrigger : MonoBehaviour
{
    public GameObject Dimmer;

    /// <summary>
    /// Called from the chat's exit animation event to hide the dimmer when the animation ends.
    /// </summary>
    public void TurnOffDimmer()
    {
        Dimmer.SetActive(false);
    }
}
