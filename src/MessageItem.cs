using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    public Text MessageBodyText;
    public Text PlayerDisplayNameText;
    public string PlayerDisplayName = null;
    public string MessageBody = null;
    public bool IsMe = false;

    public GameObject IsMeBackground;

    /// <summary>
    /// Your own messages get the highlighted background and the localized label in place of your
    /// name. The real name is kept for later lookups.
    /// </summary>
    public void FillData(string _playerName, string _messageBody, bool _isMe)
    {
        IsMe = _isMe;
        if(IsMe == true)
        {
            IsMeBackground.SetActive(true);
            PlayerDisplayName = _playerName;
            if (Application.systemLanguage == SystemLanguage.Arabic)
                _playerName = "انا";
            else _playerName = "Me";
        }
        else
        {
            IsMeBackground.SetActive(false);
            PlayerDisplayName = _playerName;
        }
        MessageBody = _messageBody;

        // Both strings go through ArabicFixer because Unity UI Text does not join or reorder
        // Arabic letters by itself.
        string messageBody = ArabicSupport.ArabicFixer.Fix(MessageBody, false, false);
        string _playerDisplayName = ArabicSupport.ArabicFixer.Fix(_playerName, false, false);

        PlayerDisplayNameText.text = _playerDisplayName;
        MessageBodyText.text = messageBody;
    }

    /// <summary>
    /// Uses the stored display name, which for your own messages is your account name, not the
    /// localized label.
    /// </summary>
    public void MoreInfoAboutThePlayerButtonPressed()
    {
        PlayFabManager.instance.GetPlayerInfoByDisplayName(PlayerDisplayName);

    }
}
