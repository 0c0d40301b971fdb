using UnityEngine;

/// <summary>
/// On each character prefab: the slots under whose parents a gun is attached.
/// </summary>
public class DisableRigidbodies : MonoBehaviour
{
    public GameObject WeaponHolster;
    public GameObject WeaponHand;
}
