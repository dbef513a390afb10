// Stand-in for Steamworks.NET (Steam is a sign-in service and a game's server: not rebuilt). The
// client counts as running with one local user; achievements and stats are kept in memory; leaderboards
// are kept in memory, found by name, keep the best score and download entries sorted with ranks;
// CallResult callbacks are delivered on SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1, k_ELeaderboardDataRequestFriends = 2 }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }

    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public bool Equals(CSteamID o) => o.m_SteamID == m_SteamID;
        public override bool Equals(object o) => o is CSteamID c && Equals(c);
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }
    public struct SteamAPICall_t { public ulong m_SteamAPICall; }
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }
    public struct UGCHandle_t { }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public UGCHandle_t m_hUGC;
    }
    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore; public byte m_bScoreChanged; public int m_nGlobalRankNew; }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate func;
        ulong waiting;
        public CallResult(APIDispatchDelegate func = null) { this.func = func; }
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            waiting = hAPICall.m_SteamAPICall;
            // Results are always delivered with bIOFailure false, while Steam can report an I/O
            // failure.
            SteamAPI.listeners[waiting] = r => { if (waiting == hAPICall.m_SteamAPICall) { waiting = 0; this.func?.Invoke((T)r, false); } };
        }
    }

    public static class SteamAPI
    {
        static ulong nextCall;
        static readonly List<(ulong call, object result)> done = new List<(ulong, object)>();
        internal static readonly Dictionary<ulong, Action<object>> listeners = new Dictionary<ulong, Action<object>>();

        /// <summary>
        /// Every call result here is ready at once and reaches its CallResult on the next
        /// SteamAPI.RunCallbacks; Steam's results arrive after a server round trip, often some
        /// frames later.
        /// </summary>
        internal static SteamAPICall_t Complete(object result)
        {
            var call = ++nextCall;
            done.Add((call, result));
            return new SteamAPICall_t { m_SteamAPICall = call };
        }

        public static void RunCallbacks()
        {
            foreach (var (call, result) in done.ToList())
            {
                done.Remove((call, result));
                if (listeners.TryGetValue(call, out var l)) { listeners.Remove(call); l(result); }
            }
        }

        /// <summary>Host hook: a fresh client (no achievements, stats or boards).</summary>
        public static void Reset()
        {
            done.Clear(); listeners.Clear();
            SteamUserStats.Reset(); SteamFriends.Reset();
        }
    }

    public static class SteamApps
    {
        public static CSteamID GetAppOwner() => SteamFriends.localUser;
    }

    public static class SteamFriends
    {
        internal static readonly CSteamID localUser = new CSteamID(76561190000000001UL);
        static readonly Dictionary<CSteamID, string> names = new Dictionary<CSteamID, string>();
        internal static readonly HashSet<CSteamID> friends = new HashSet<CSteamID>();
        /// <summary>Host hook: the local user's persona name.</summary>
        public static string PersonaName = "SteamPlayer";

        internal static void Reset() { names.Clear(); friends.Clear(); PersonaName = "SteamPlayer"; }
        /// <summary>Host hook: another Steam user, a friend of the local user or not.</summary>
        public static CSteamID AddUser(string name, bool friend)
        {
            var id = new CSteamID(localUser.m_SteamID + 1 + (ulong)names.Count);
            names[id] = name;
            if (friend) friends.Add(id);
            return id;
        }

        public static string GetPersonaName() => PersonaName;
        public static string GetFriendPersonaName(CSteamID id) => id == localUser ? PersonaName : names.TryGetValue(id, out var n) ? n : "[unknown]";
        /// <summary>
        /// Avatar handles are fixed (1 medium, 2 large) and GetImageRGBA only zero-fills the
        /// buffer, so every avatar comes out as a blank, fully transparent image instead of the
        /// user's picture.
        /// </summary>
        public static int GetMediumFriendAvatar(CSteamID id) => 1;
        public static int GetLargeFriendAvatar(CSteamID id) => 2;
        /// <summary>
        /// Always false, which in Steam means the user's data is already at hand and no
        /// PersonaStateChange_t callback will follow.
        /// </summary>
        public static bool RequestUserInformation(CSteamID id, bool bRequireNameOnly) => false;
    }

    public static class SteamUtils
    {
        public static string UILanguage = "english";
        public static string GetSteamUILanguage() => UILanguage;
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = pnHeight = iImage == 2 ? 184u : iImage == 1 ? 64u : 32u;
            return iImage > 0;
        }
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (iImage <= 0 || pubDest == null) return false;
            Array.Clear(pubDest, 0, Math.Min(nDestBufferSize, pubDest.Length));
            return true;
        }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<(string name, Dictionary<CSteamID, int> scores)> boards = new List<(string, Dictionary<CSteamID, int>)>();
        static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

        internal static void Reset() { achieved.Clear(); boards.Clear(); downloads.Clear(); }

        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = achieved.Contains(pchName); return true; }
        public static bool SetAchievement(string pchName) => achieved.Add(pchName) || true;
        public static bool ClearAchievement(string pchName) { achieved.Remove(pchName); return true; }
        /// <summary>
        /// Unlike Steam, no UserStatsStored_t callback is posted.
        /// </summary>
        public static bool StoreStats() => true;

        static Dictionary<CSteamID, int> Board(SteamLeaderboard_t h) => boards[(int)h.m_SteamLeaderboard - 1].scores;
        static List<KeyValuePair<CSteamID, int>> Sorted(Dictionary<CSteamID, int> b) => b.OrderByDescending(p => p.Value).ThenBy(p => p.Key.m_SteamID).ToList();

        /// <summary>Host hook: a score of another user on a board (made if missing).</summary>
        public static void SetScore(string board, CSteamID user, int score) => Board(Find(board))[user] = score;

        static SteamLeaderboard_t Find(string name)
        {
            int i = boards.FindIndex(b => b.name == name);
            if (i < 0) { boards.Add((name, new Dictionary<CSteamID, int>())); i = boards.Count - 1; }
            return new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)(i + 1) };
        }

        /// <summary>
        /// Makes the board if it is missing and always reports it found; Steam's FindLeaderboard
        /// reports m_bLeaderboardFound 0 for an unknown board, and only FindOrCreateLeaderboard
        /// creates one.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) =>
            SteamAPI.Complete(new LeaderboardFindResult_t { m_hSteamLeaderboard = Find(pchLeaderboardName), m_bLeaderboardFound = 1 });

        /// <summary>
        /// Keeps the best score whatever method is passed, and pScoreDetails is ignored, so
        /// GetDownloadedLeaderboardEntry never fills pDetails.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t board, ELeaderboardUploadScoreMethod method, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var b = Board(board);
            var me = SteamFriends.localUser;
            bool had = b.TryGetValue(me, out var old);
            bool changed = !had || nScore > old;
            if (changed) b[me] = nScore;
            int rank = Sorted(b).FindIndex(p => p.Key == me) + 1;
            return SteamAPI.Complete(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1, m_hSteamLeaderboard = board, m_nScore = nScore, m_bScoreChanged = (byte)(changed ? 1 : 0),
                m_nGlobalRankNew = rank,
            });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t board, ELeaderboardDataRequest request, int nRangeStart, int nRangeEnd)
        {
            var sorted = Sorted(Board(board));
            var ranked = sorted.Select((p, i) => new LeaderboardEntry_t { m_steamIDUser = p.Key, m_nScore = p.Value, m_nGlobalRank = i + 1 }).ToList();
            IEnumerable<LeaderboardEntry_t> pick;
            switch (request)
            {
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                    int mine = ranked.FindIndex(e => e.m_steamIDUser == SteamFriends.localUser);
                    pick = mine < 0 ? Enumerable.Empty<LeaderboardEntry_t>() : ranked.Where((e, i) => i >= mine + nRangeStart && i <= mine + nRangeEnd);
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                    pick = ranked.Where(e => e.m_steamIDUser == SteamFriends.localUser || SteamFriends.friends.Contains(e.m_steamIDUser));
                    break;
                default:
                    pick = ranked.Where(e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd);
                    break;
            }
            var list = pick.ToArray();
            downloads.Add(list);
            return SteamAPI.Complete(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = board, m_cEntryCount = list.Length,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count },
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t entries, int index, out LeaderboardEntry_t entry, int[] pDetails, int cDetailsMax)
        {
            var list = downloads[(int)entries.m_SteamLeaderboardEntries - 1];
            entry = index >= 0 && index < list.Length ? list[index] : default;
            return index >= 0 && index < list.Length;
        }
    }
}
