/*
 * Opens one error popup, first switching on the message object for the given error kind and
 * switching off the other one.
 */
using UnityEngine;

public class NicknameValidation : MonoBehaviour
{
    public GameObject LengthErrorObject;
    public GameObject ExistErrorObject;

    public GameObject ErrorPopup;

    #region Error Pop up

    public void DisplayErrorPopup(ErrorType _error)
    {
        switch (_error)
        {
            case ErrorType.Length:
                {
                    LengthErrorObject.SetActive(true);
                    ExistErrorObject.SetActive(false);
                    break;
                }
            case ErrorType.Exist:
                {
                    LengthErrorObject.SetActive(false);
                    ExistErrorObject.SetActive(true);
                    break;
                }
        }
        // This line runs for none as well, so that value opens the popup with both messages left
        // as they were.
        ErrorPopup.SetActive(true);
    }

    public enum ErrorType
    {
        Length,
        Exist,
        none
    }

    #endregion
}
