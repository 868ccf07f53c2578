// Stand-in for PhotonNetwork, the Photon game server's client, which is not rebuilt: connecting succeeds
// at once and keeps the game version; no room is joined here, so room is null until something sets it.
using UnityEngine;

public enum ConnectionState { Disconnected, Connected }

public class Room { }

public static class PhotonNetwork {
    public static Room room;
    public static ConnectionState connectionState;
    public static string gameVersion;
    public static void LeaveRoom() {
        room = null;
    }
    public static bool ConnectUsingSettings(string version) {
        gameVersion = version;
        connectionState = ConnectionState.Connected;
        Debug.Log("Photon: connected, game version " + version);
        return true;
    }
}
