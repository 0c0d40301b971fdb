/*
 * Fires the Rise trigger on the lower menu's Animator when called.
 */
using UnityEngine;

public class NoEdgeAnimationTrigger : MonoBehaviour
{
    public GameObject LowerMenu;

    public void AnimationFinished()
    {
        LowerMenu.GetComponent<Animator>().SetTrigger("Rise");
    }
}
