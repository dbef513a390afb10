// Stand-in for Steamworks.NET's SteamManager sample script: the Steam client counts as running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
}
