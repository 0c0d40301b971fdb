// Stand-in for Photon, the game's server (rooms) and its chat service, which no registry serves.
// The room is whatever the game server has put the player in: a room that a test sets. The chat is a
// small working server inside this process: clients here share its channels.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    public static Room room;
    public static bool inRoom { get { return room != null; } }
    public static ServerSettings PhotonServerSettings = new ServerSettings();

    public static void LoadLevel(int levelNumber)
    {
        SceneManager.LoadScene(levelNumber);
    }
}

public class Room
{
    public int PlayerCount;
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
}

public class ServerSettings
{
    public string ChatAppID = "";
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }

    public enum DebugLevel { ERROR, INFO }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { ConnectedToFrontEnd }

    public class AuthenticationValues
    {
        public string UserId;
        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    /// <summary>
    /// A client of the in-process chat server. Each client receives its callbacks in its own
    /// Service(), in the order the server queued them.
    /// </summary>
    public class ChatClient
    {
        static readonly Dictionary<string, List<ChatClient>> channels = new Dictionary<string, List<ChatClient>>();

        readonly IChatClientListener listener;
        readonly Queue<Action> callbacks = new Queue<Action>();
        string userId;

        public string ChatRegion;
        public bool UseBackgroundWorkerForSending;

        public ChatClient(IChatClientListener listener) { this.listener = listener; }

        /// <summary>
        /// Unlike Photon, which reaches the chat server over the network, this stub ignores appId
        /// and appVersion and at once queues the connected state and OnConnected, which the next
        /// Service() delivers.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            userId = authValues.UserId;
            callbacks.Enqueue(() => listener.OnChatStateChange(ChatState.ConnectedToFrontEnd));
            callbacks.Enqueue(() => listener.OnConnected());
            return true;
        }

        public void Service()
        {
            for (int count = callbacks.Count; count > 0; count--) callbacks.Dequeue()();
        }

        public bool Subscribe(string[] channelNames)
        {
            if (userId == null) return false;
            foreach (string channel in channelNames)
            {
                if (!channels.ContainsKey(channel)) channels[channel] = new List<ChatClient>();
                if (!channels[channel].Contains(this)) channels[channel].Add(this);
            }
            callbacks.Enqueue(() => listener.OnSubscribed(channelNames, Array.ConvertAll(channelNames, c => true)));
            return true;
        }

        /// <summary>
        /// This stub ignores forwardAsWebhook, whereas Photon uses it to pass the message on to the
        /// app's configured webhook.
        /// </summary>
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
        {
            if (userId == null) return false;
            List<ChatClient> subscribers;
            if (channels.TryGetValue(channelName, out subscribers))
            {
                string sender = userId;
                foreach (ChatClient client in subscribers)
                    client.callbacks.Enqueue(() => client.listener.OnGetMessages(channelName, new[] { sender }, new[] { message }));
            }
            return true;
        }
    }
}
