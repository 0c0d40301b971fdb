/*
 * Connects to Photon Chat under the player's display name, subscribes to one public channel once
 * connected, and shows incoming messages as cloned list items. Update must call chatClient.Service
 * every frame for the connection, subscription and message callbacks to run. The chat panel's open
 * state, set by the button handlers, decides whether new messages light the unread badge. Outgoing
 * text is captured when editing ends and published to the same channel when sent.
 */
using UnityEngine;
using ExitGames.Client.Photon.Chat;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PhotonChatManager : MonoBehaviour, IChatClientListener
{
    #region Variables
    /// <summary>
    /// Passed as the app version argument to Connect.
    /// </summary>
    public string PhotonChatVersion = "v1.0";

    public ChatClient chatClient;

    public GameObject ChatObject;
    public GameObject MessageItemTemplate;

    public string messageBodyToSend;

    public Text EditedText;

    public ScrollRect ChatScrollChat;

    public InputField ChatInputField;

    public GameObject ChatBadge;
    /// <summary>
    /// True while the chat panel is open; OnGetMessages reads it to decide whether to show the
    /// badge.
    /// </summary>
    private bool IsOpen;

    #endregion

    public static PhotonChatManager instance = null;

    #region Awake and update

    private void Awake()
    {
        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of PhotonChatManager.
            Destroy(gameObject);
    }

    public void InitChatConnection()
    {

        // The user ID is the display name, and OnGetMessages compares against the same name to
        // spot the player's own messages.
        chatClient = new ChatClient(this);
        chatClient.ChatRegion = "EU";
        chatClient.UseBackgroundWorkerForSending = true;
        chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, PhotonChatVersion, new AuthenticationValues(PlayFabManager.instance.PlayerDisplayName));

    }

    void Update()
    {
        // chatClient stays null until InitChatConnection runs, so nothing is serviced before then.
        if (chatClient != null)
        {
            chatClient.Service();
        }
    }

    #endregion

    public void PublicChannelSubscribtion()
    {
        
        // The channel name must match the one PublishMessageToChannel sends to.
        chatClient.Subscribe(new string[] { "PublicLobby" });
    }

    #region IChatClientListeners functions
    public void OnChatStateChange(ChatState _state)
    {
        Debug.Log("OnChatStateChange: " + _state);
    }

    public void OnConnected()
    {
        // Subscribing from this callback keeps the subscription from being attempted before the
        // connection is up.
        PublicChannelSubscribtion();
        Debug.Log("OnConnected");
    }

    public void OnDisconnected()
    {
        Debug.Log("OnDisconnected");
    }

    public void OnGetMessages(string _channelName, string[] _senders, object[] _messages)
    {

        Debug.Log("OnGetMessages Channel: " + _channelName);

        //Read the Nicks of the senders
        foreach(string Name in _senders)
        {
            Debug.Log("OnGetMessages Sender: " + Name);
        }

        //Read the messages
        foreach(object Message in _messages)
        {
            Debug.Log("OnGetMessages Messages: " + Message);
        }

        Debug.Log("_senders Length: " + _senders.Length);

        // Treats _senders and _messages as parallel arrays, so index i pairs each sender with its
        // message.
        for (int i = 0; i < _senders.Length; i++)
        {
            //Spawn in the Message Item
            GameObject newitem = Instantiate(MessageItemTemplate, MessageItemTemplate.transform.parent);

            //Fill the data
            MessageItem messageitem = newitem.GetComponent<MessageItem>();

            bool localdata = false;

            // A message counts as local when the sender equals the player's display name.
            if(_senders[i] == PlayFabManager.instance.PlayerDisplayName)
            {
                localdata = true;
            }else
            {
                localdata = false;
            }

            messageitem.FillData(_senders[i], _messages[i].ToString(), localdata);

            //Rebuild the layout
            newitem.GetComponent<LayoutElement>().ignoreLayout = false;
            // Clones copy the template's LayoutElement; clearing ignoreLayout and disabling it
            // lets the parent layout place the new item.
            newitem.GetComponent<LayoutElement>().enabled = false;

            //Set Active
            newitem.SetActive(true);
        }

        // The badge appears for any batch that arrives while the panel is closed, including the
        // player's own messages.
        if(!IsOpen)
        {
            ChatBadge.SetActive(true);
        }else
        {
            ChatBadge.SetActive(false);
        }

        // Delayed by 0.1 s so the new items are laid out before the scrollbar moves.
        Invoke("DelayedAutoScroll", 0.1f);
    }

    void DelayedAutoScroll()
    {
        // For a default bottom-to-top vertical scrollbar, 0 is the bottom end.
        ChatScrollChat.verticalScrollbar.value = 0f;
    }

    public void OnPrivateMessage(string _sender, object _message, string _channelName)
    {
        Debug.Log("OnGetMessages Channel: " + _channelName);
        Debug.Log("OnGetMessages Sender: " + _sender);
        Debug.Log("OnGetMessages Message: " + _message);
    }

    public void OnStatusUpdate(string _user, int _status, bool _gotMessage, object _message)
    {
        Debug.Log("OnStatusUpdate User: " + _user);
        Debug.Log("OnStatusUpdate Status: " + _status);
        Debug.Log("OnStatusUpdate Got Message: " + _gotMessage);
        Debug.Log("OnStatusUpdate Message: " + _message);
    }

    public void OnSubscribed(string[] _channels, bool[] _results)
    {
        foreach(string channel in _channels)
        {
            Debug.Log("OnSubscribed: " + channel);
        }

        foreach(bool result in _results)
        {
            Debug.Log("OnSubscribed: " + result);
        }
    }

    public void OnUnsubscribed(string[] _channels)
    {
        foreach (string channel in _channels)
        {
            Debug.Log("OnSubscribed: " + channel);
        }
    }

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel _level, string _message)
    {
        Debug.Log("DebugReturn level: " + _level);
        Debug.Log("DebugReturn Message: " + _message);
    }

    #endregion

    #region External Functions

    public void ChatButtonPressedEnter()
    {
        // The dimmer is switched on before the Enter animation starts.
        ChatObject.GetComponent<ChatDimmerTurnOffAnimationTrigger>().Dimmer.SetActive(true);

        ChatObject.GetComponent<Animator>().SetTrigger("Enter");

        ChatBadge.SetActive(false);
        IsOpen = true;
    }

    public void ChatButtonPressedExit()
    {
        ChatObject.GetComponent<Animator>().SetTrigger("Exit");

        IsOpen = false;
        ChatBadge.SetActive(false);
    }

    public void DoneEditingMessage()
    {
        // Sending uses this captured copy, not the live input text.
        messageBodyToSend = EditedText.text;
    }

    public void PublishMessageToChannel()
    {
        // Empty text is never published; after a publish, the input, the displayed text and the
        // captured copy are all cleared, so the same text cannot be sent twice.
        if (!string.IsNullOrEmpty(messageBodyToSend))
        {
            chatClient.PublishMessage("PublicLobby", messageBodyToSend, false);
            ChatInputField.text = string.Empty;
            EditedText.text = string.Empty;
            messageBodyToSend = string.Empty;
        }
    }
    #endregion

}
