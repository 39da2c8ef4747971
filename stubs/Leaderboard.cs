// Stand-in for the online leaderboard service: it keeps the best score of each board in memory
// and lists them when shown.
using System;
using System.Collections.Generic;

public static class Leaderboard
{
    private static readonly Dictionary<string, int> best = new Dictionary<string, int>();

    public static void ReportScore(string boardId, int score)
    {
        Console.WriteLine("leaderboard: " + score + " to " + boardId);
        if (!best.ContainsKey(boardId) || score > best[boardId]) best[boardId] = score;
    }

    public static void Show()
    {
        Console.WriteLine("leaderboard shown: " + (best.Count == 0 ? "no scores" : string.Join(", ", best)));
    }
}
