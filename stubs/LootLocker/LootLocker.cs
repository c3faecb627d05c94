// Stand-in for the LootLocker leaderboard service (LootLocker.Requests): no server; the boards are
// kept in a file under Application.persistentDataPath, so scores outlive a run. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace LootLocker.Requests
{
    public class LootLockerResponse
    {
        public bool success;
    }

    public class LootLockerSubmitScoreResponse : LootLockerResponse
    {
        public int rank;
    }

    public class LootLockerGetScoreListResponse : LootLockerResponse
    {
        public LootLockerLeaderboardMember[] items;
    }

    public class LootLockerLeaderboardMember
    {
        public int rank;
        public string member_id;
        public int score;
    }

    public static class LootLockerSDKManager
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        static bool session;

        static string File => Path.Combine(Application.persistentDataPath, "leaderboards.json");

        public static void StartGuestSession(Action<LootLockerResponse> p_onComplete)
        {
            session = true;
            // A guest session always succeeds at once here; the real SDK asks the server, and its
            // callback can report failure.
            p_onComplete(new LootLockerResponse { success = true });
        }

        // One entry a member on a board; the highest score ranks first.
        public static void SubmitScore(string p_memberId, int p_score, int p_leaderboardId, Action<LootLockerSubmitScoreResponse> p_onComplete)
        {
            if (!session)
            {
                p_onComplete(new LootLockerSubmitScoreResponse());
                return;
            }
            Dictionary<string, List<LootLockerLeaderboardMember>> boards = Read();
            List<LootLockerLeaderboardMember> board = Board(boards, p_leaderboardId);
            board.RemoveAll(m => m.member_id == p_memberId);
            board.Add(new LootLockerLeaderboardMember { member_id = p_memberId, score = p_score });
            board.Sort((a, b) => b.score.CompareTo(a.score));
            for (int i = 0; i < board.Count; i++) board[i].rank = i + 1;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(boards, json));
            p_onComplete(new LootLockerSubmitScoreResponse { success = true, rank = board.First(m => m.member_id == p_memberId).rank });
        }

        public static void GetScoreList(int p_leaderboardId, int p_count, Action<LootLockerGetScoreListResponse> p_onComplete) =>
            p_onComplete(session
                ? new LootLockerGetScoreListResponse { success = true, items = Board(Read(), p_leaderboardId).Take(p_count).ToArray() }
                : new LootLockerGetScoreListResponse());

        static Dictionary<string, List<LootLockerLeaderboardMember>> Read() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, List<LootLockerLeaderboardMember>>>(System.IO.File.ReadAllText(File), json)
            : new Dictionary<string, List<LootLockerLeaderboardMember>>();

        static List<LootLockerLeaderboardMember> Board(Dictionary<string, List<LootLockerLeaderboardMember>> p_boards, int p_id)
        {
            string key = p_id.ToString();
            if (!p_boards.ContainsKey(key)) p_boards[key] = new List<LootLockerLeaderboardMember>();
            return p_boards[key];
        }
    }
}
