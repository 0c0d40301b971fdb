using UnityEngine;

/// <summary>
/// On the custom-room popup: the fee and currency the player picked for the room being created.
/// </summary>
public class CustomRoomCreation : MonoBehaviour
{
    public bool SelectedCurrencyIsSilver = true;
    public int SelectedFees = 0;
}
