// Stand-in for PlayFab, the game's backend, which no registry serves: an in-memory title whose title
// data and accounts are read from PlayFabTitle.json beside this file at the start of play. It keeps
// what it is told while play goes on and answers from that store; like the real client it calls
// back on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The real PlayFabError also carries an error code, an HTTP status and details, while this one
    /// holds only the message.
    /// </summary>
    public class PlayFabError
    {
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title =>
            {
                TitleAccount account = title.Accounts.FirstOrDefault(a => a.CustomId == request.CustomId);
                if (account == null)
                {
                    if (!request.CreateAccount) throw new InvalidOperationException("User not found");
                    account = new TitleAccount { CustomId = request.CustomId, PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                    title.Accounts.Add(account);
                }
                title.player = account;
                LoginResult result = new LoginResult { PlayFabId = account.PlayFabId };
                GetPlayerCombinedInfoRequestParams info = request.InfoRequestParameters;
                if (info != null)
                {
                    result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload();
                    if (info.GetPlayerProfile) result.InfoResultPayload.PlayerProfile = account.Profile();
                    if (info.GetUserVirtualCurrency) result.InfoResultPayload.UserVirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency);
                    if (info.GetUserData) result.InfoResultPayload.UserData = account.Records();
                }
                return result;
            });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Title data is given here without a sign-in, whereas the real client API requires a
            // logged-in player for this call.
            Send(resultCallback, errorCallback, title => new GetTitleDataResult { Data = new Dictionary<string, string>(title.TitleData) });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title =>
            {
                title.SignedIn();
                List<PlayerLeaderboardEntry> board = title.Accounts.Where(a => a.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(a => a.Statistics[request.StatisticName])
                    .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, Position = i })
                    .Skip(request.StartPosition).Take(request.MaxResultsCount).ToList();
                return new GetLeaderboardResult { Leaderboard = board };
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title => new GetUserDataResult { Data = title.SignedIn().Records() });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title =>
            {
                TitleAccount account = title.SignedIn();
                foreach (KeyValuePair<string, string> pair in request.Data) account.Data[pair.Key] = pair.Value;
                return new UpdateUserDataResult();
            });
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title => title.SignedIn().ChangeBalance(request.VirtualCurrency, request.Amount));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title => title.SignedIn().ChangeBalance(request.VirtualCurrency, -request.Amount));
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title =>
            {
                title.SignedIn();
                TitleAccount account = title.Accounts.FirstOrDefault(a => a.DisplayName == request.TitleDisplayName);
                if (account == null) throw new InvalidOperationException("User not found");
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = account.PlayFabId } };
            });
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(resultCallback, errorCallback, title =>
            {
                title.SignedIn();
                TitleAccount account = title.Accounts.FirstOrDefault(a => a.PlayFabId == request.PlayFabId);
                if (account == null) throw new InvalidOperationException("User not found");
                // The profile always carries the statistics here, while the real service returns
                // only the fields that the request's ProfileConstraints ask for and the title
                // allows.
                return new GetPlayerProfileResult { PlayerProfile = account.Profile() };
            });
        }

        // The backend does the work now; the answer reaches the caller on the next frame.
        static void Send<TResult>(Action<TResult> resultCallback, Action<PlayFabError> errorCallback, Func<PlayFabTitle, TResult> work)
        {
            PlayFabHttp http = PlayFabHttp.Get();
            try
            {
                TResult result = work(http.title);
                http.callbacks.Enqueue(() => resultCallback(result));
            }
            catch (InvalidOperationException e)
            {
                PlayFabError error = new PlayFabError { ErrorMessage = e.Message };
                http.callbacks.Enqueue(() => errorCallback(error));
            }
        }
    }

    /// <summary>
    /// The hidden object that delivers the callbacks and holds the title for this play session.
    /// </summary>
    public class PlayFabHttp : MonoBehaviour
    {
        static PlayFabHttp current;
        internal readonly Queue<Action> callbacks = new Queue<Action>();
        internal PlayFabTitle title = PlayFabTitle.Load();

        internal static PlayFabHttp Get()
        {
            if (current == null)
            {
                GameObject go = new GameObject("PlayFabHttp");
                DontDestroyOnLoad(go);
                current = go.AddComponent<PlayFabHttp>();
            }
            return current;
        }

        void Update()
        {
            for (int count = callbacks.Count; count > 0; count--) callbacks.Dequeue()();
        }
    }

    internal class PlayFabTitle
    {
        public Dictionary<string, string> TitleData;
        public List<TitleAccount> Accounts;
        internal TitleAccount player;

        internal static PlayFabTitle Load()
        {
            using (Stream stream = typeof(PlayFabTitle).Assembly.GetManifestResourceStream("PlayFabTitle.json"))
                return JsonSerializer.Deserialize<PlayFabTitle>(stream, new JsonSerializerOptions { IncludeFields = true });
        }

        internal TitleAccount SignedIn()
        {
            // Calling without a login reaches the error callback on a later frame here, while the
            // real client throws a PlayFabException at the call itself.
            if (player == null) throw new InvalidOperationException("Must be logged in to call this method");
            return player;
        }
    }

    internal class TitleAccount
    {
        public string CustomId;
        public string PlayFabId;
        public string DisplayName;
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public Dictionary<string, string> Data = new Dictionary<string, string>();

        internal PlayerProfileModel Profile()
        {
            return new PlayerProfileModel
            {
                DisplayName = DisplayName,
                Statistics = Statistics.Select(s => new StatisticModel { Name = s.Key, Value = s.Value }).ToList()
            };
        }

        internal Dictionary<string, UserDataRecord> Records()
        {
            return Data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value });
        }

        /// <summary>
        /// Any currency code is accepted here and starts at zero, while the real service rejects
        /// codes that the title does not define.
        /// </summary>
        internal ModifyUserVirtualCurrencyResult ChangeBalance(string currency, int change)
        {
            int balance;
            VirtualCurrency.TryGetValue(currency, out balance);
            VirtualCurrency[currency] = balance + change;
            return new ModifyUserVirtualCurrencyResult { VirtualCurrency = currency, Balance = balance + change };
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string CustomId; public bool CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoRequestParams { public bool GetPlayerProfile; public bool GetUserVirtualCurrency; public bool GetUserData; }
    public class LoginResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
    public class GetPlayerCombinedInfoResultPayload { public PlayerProfileModel PlayerProfile; public Dictionary<string, int> UserVirtualCurrency; public Dictionary<string, UserDataRecord> UserData; }
    public class PlayerProfileModel { public string DisplayName; public List<StatisticModel> Statistics; }
    public class StatisticModel { public string Name; public int Value; }
    public class UserDataRecord { public string Value; }
    public class GetTitleDataRequest { }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int Position; }
    public class GetUserDataRequest { }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class SubtractUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class ModifyUserVirtualCurrencyResult { public string VirtualCurrency; public int Balance; }
    public class GetAccountInfoRequest { public string TitleDisplayName; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UserAccountInfo { public string PlayFabId; }
    public class GetPlayerProfileRequest { public string PlayFabId; }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }
}
