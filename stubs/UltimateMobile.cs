// Stand-in for the leaderboard service's component (UltimateMobile). The service is not rebuilt:
// it keeps each score it is given under its board's id, and its log lines in Messages.
using System.Collections.Generic;
using UnityEngine;

public class UltimateMobile : MonoBehaviour
{
    public List<string> Messages = new List<string>();
    public readonly Dictionary<string, List<float>> Scores = new Dictionary<string, List<float>>();

    public void SubmitScoreToLeaderBoard(string leaderboardId, float score)
    {
        if (!Scores.ContainsKey(leaderboardId)) Scores[leaderboardId] = new List<float>();
        Scores[leaderboardId].Add(score);
    }
}
