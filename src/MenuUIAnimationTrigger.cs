/*
 * Reads UIManager's isVSTransition flag, set by match making, and either triggers the no-edge
 * menu's Rise animation or shows the VS screen.
 */
using UnityEngine;

public class MenuUIAnimationTrigger : MonoBehaviour
{
    public GameObject LowerMainMenu;
    public GameObject NoEdgeMenu;
    public GameObject VSScreen;

    public void AnimationFinished()
    {
        if(!UIManager.instance.isVSTransition)
            NoEdgeMenu.GetComponent<Animator>().SetTrigger("Rise");
        else
        {
            VSScreen.SetActive(true);
        }
    }
}
