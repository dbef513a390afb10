/*
 * Plain data holder for one leaderboard entry, read by each row.
 */
using UnityEngine;

using Steamworks;

public class LBoardInfo
{
    public CSteamID steamID;
    public int score;
    public int globalRank;
    public int details;
    public UGCHandle_t UGC;
}
