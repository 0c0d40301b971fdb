/*
 * Deactivates its own game object when OnAnimationEndTrigger is called.
 */
using UnityEngine;

public class MissionSideBannerAnimationTrigger : MonoBehaviour
{

    public void OnAnimationEndTrigger()
    {
        this.gameObject.SetActive(false);
    }
}
