// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): activation does nothing; the leaderboard UI is printed.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() { return Instance; }
        public void ShowLeaderboardUI(string leaderboardId) { Console.WriteLine("[leaderboard] shown"); }
    }
}
