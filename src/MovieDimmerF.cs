/*
 * Hides its own GameObject whenever TurnOff is called.
 */
using UnityEngine;

public class MovieDimmerF : MonoBehaviour
{
    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
