using UnityEngine;

public enum GAMESTATE { MENU, OVER }

/// <summary>
/// The game's shared state: coins, sound, the signed-in player and the level to play. UIController
/// reads and sets it between screens.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager instance;
    // The purchase is kept in the "NoAds" preference that UIController.NoAdsCallBack saves.
    public static bool noads => PlayerPrefs.GetInt("NoAds") == 1;
    public static int totalPoints;
    public static GAMESTATE gameState;
    public static bool sound = true;
    public static string UserName, UserID;
    public static Sprite UserImage;
    public GameObject LevelCompletePanel;
    public int LevelIndex;
    void Awake() {
        instance = this;
        // UIController saves "Coins" coin by coin as they are collected, and after an ad's reward.
        totalPoints = PlayerPrefs.GetInt("Coins");
    }
    public void SetIndex(int index) {
        LevelIndex = index;
    }
    public void StartLevel() {
        FindObjectOfType<UIController>().Gamestart();
    }
}
