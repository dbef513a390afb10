// Stand-in for Steamworks.NET's SteamManager sample script: the Steam client counts as running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
    // As the sample script does: Steam's callbacks are pumped once a frame.
    protected virtual void Update() => Steamworks.SteamAPI.RunCallbacks();
}
