using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The jobs of UIController, run through the example's scene and the engine's player loop, with the
/// lines a player gives. The engine stand-in's state is static, so the tests of this class run one at a
/// time, each with a preferences file of its own.
/// </summary>
public class UIControllerTests {
    /// <summary>
    /// Collects everything written with Console.WriteLine, Debug.Log included, from construction
    /// on. Printed therefore counts over the whole test, across every restart within it.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    UIController ui;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one. Photon's room and
    /// connection are static, so they are cleared here rather than carried over from an earlier
    /// test.
    /// </summary>
    public UIControllerTests() {
        NewPreferences();
        Console.SetOut(output);
        PhotonNetwork.room = null;
        PhotonNetwork.connectionState = ConnectionState.Disconnected;
    }

    static void NewPreferences() {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
    }

    /// <summary>Starts the game: the first frame runs Awake, Start and the first Update.</summary>
    void Start() {
        ui = Scene.Build();
        Engine.Frame();
    }

    /// <summary>Starts with the streak as a claim made the given days ago left it.</summary>
    void StartAfterClaim(int daysAgo, int days, int batch) {
        // The stored time is the claim day plus one, the day the next chest opens: daysAgo 0 gives
        // tomorrow, 1 gives today and 2 gives yesterday. It is written with the invariant culture,
        // so the saved text does not depend on the current region.
        PlayerPrefs.SetString("RewardTime", DateTime.Today.AddDays(1 - daysAgo).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("Days", days);
        PlayerPrefs.SetInt("RewardBatch", batch);
        Start();
    }

    void Play(params string[] lines) {
        foreach (string line in lines) {
            Scene.Run(ui, line);
        }
    }

    static bool Shown(string name) => Scene.Find(name).activeSelf;

    /// <summary>
    /// The text is escaped so that dots, brackets and percent signs match literally, and
    /// non-overlapping occurrences in all output so far are counted.
    /// </summary>
    int Printed(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    /// <summary>
    /// A panel counts as shown by its own activeSelf flag, whatever its parents are. The result
    /// keeps this list's order, which the Assert.Equal checks rely on.
    /// </summary>
    string[] ShownPanels() {
        string[] panels = { "GamePanel", "MenuPanel", "SplashPanel", "LoginPanel", "LevelCompletePanel", "LevelFailedPanel", "ChallengeCompletePanel",
            "MultiPlayerFinish", "SettingsPanel", "CreditsPanel", "ContactUsPanel", "LobbyPanel", "LevelsPanel", "ModesPanel", "DailyRewardPanel" };
        return panels.Where(Shown).ToArray();
    }

    [Fact]
    public void StartRestoresRewardAndSoundStateSignsInAndShowsTheMenu() {
        // Sound is saved as 0 before the start, so the assertions check that the muted state is
        // read back. A claim made today means no chest is offered, so the menu is the only panel.
        PlayerPrefs.SetInt("Sound", 0);
        StartAfterClaim(0, 3, 0);
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
        Assert.False(AudioController.Instance.audio.enabled);
        Assert.True(Shown("SoundSlash"));
        Assert.True(Shown("signoutGO"));
        Assert.False(Shown("signInGO"));
    }

    [Fact]
    public void FirstMenuFrameShowsTodaysChestAndOpeningItCreditsTheCoinsOneByOne() {
        CultureInfo region = CultureInfo.CurrentCulture;
        // The first claim is made under a Korean region and the restart uses en-US. The claim
        // survives only if the saved date reads the same under both.
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        Start();
        Assert.Equal(new[] { "DailyRewardPanel" }, ShownPanels());
        Play("OpenCollect", "wait 3");
        Assert.Equal("+10", ui.AddCoinsText.text);
        HashSet<int> saved = new HashSet<int>();
        // Forty frames at 0.1 s make four seconds. More than two distinct saved values (0,
        // something in between, and 10) show that the coins are saved step by step rather than all
        // at once.
        for (int a = 0; a < 40; a++) {
            Engine.Frame();
            saved.Add(PlayerPrefs.GetInt("Coins"));
        }
        Assert.True(saved.Count > 2);
        Assert.Equal(10, GameManager.totalPoints);
        Assert.Equal(10, saved.Max());
        Assert.Equal("10", ui.scoreMain.text);
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
        // The device's region changes before the next start: today's claim still stands.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Start();
        CultureInfo.CurrentCulture = region;
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
    }

    string DayLabel(int slot) => ui.JarPanel.GetChild(slot).Find("NumberText").GetComponent<TMPro.TextMeshProUGUI>().text;

    [Fact]
    public void StreakContinuesNextDayRestartsWhenLateAndOpensTheNextBatchAfterDayNine() {
        // Claimed yesterday with Days 2, so only slot 2 is interactable. Slot 1 shows its reward
        // text "15" while slot 2 hides its own, and collecting pays 20.
        StartAfterClaim(1, 2, 0);
        Assert.Equal(new[] { false, false, true, false, false, false, false, false, false },
            Enumerable.Range(0, 9).Select(a => ui.JarPanel.GetChild(a).GetComponent<UnityEngine.UI.Button>().interactable));
        Assert.Equal("Day 9", DayLabel(8));
        Assert.Equal("15", ui.JarPanel.GetChild(1).Find("Reward").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(ui.JarPanel.GetChild(1).Find("Reward").gameObject.activeSelf);
        Assert.False(ui.JarPanel.GetChild(2).Find("Reward").gameObject.activeSelf);
        Play("CollectAllCoins");
        Assert.Equal("+20", ui.AddCoinsText.text);

        NewPreferences();
        // Claimed two days ago, so the streak is broken: slot 0 opens, labelled Day 1 and paying
        // 10, despite Days 5 and batch 1.
        StartAfterClaim(2, 5, 1);
        Assert.True(ui.JarPanel.GetChild(0).GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal("Day 1", DayLabel(0));
        Play("CollectAllCoins");
        Assert.Equal("+10", ui.AddCoinsText.text);

        NewPreferences();
        // Days 9 with batch 0 ends the first nine days, so the next chest is slot 0, labelled Day
        // 10, and pays 55.
        StartAfterClaim(1, 9, 0);
        Assert.Equal("Day 10", DayLabel(0));
        Play("CollectAllCoins");
        Assert.Equal("+55", ui.AddCoinsText.text);
    }

    [Fact]
    public void ATapBeforeTheTimerCannotCloseEarlyAndTheCoinSoundPlaysAtMostOnceASecond() {
        Start();
        // The panel and the opening animation are still up 3.5 s after opening, and the collect
        // tap during that time did not close them. The coin sound is heard once.
        Play("OpenCollect", "wait 1", "CollectAllCoins", "wait 2.5");
        Assert.True(Shown("DailyRewardPanel"));
        Assert.True(Shown("OpeningAnimation"));
        Assert.Equal(1, Printed("Sound: Clip7"));
        // Invoke with no delay is queued at the current time. It runs in the pending step of the
        // next frame, after that frame has moved the clock 0.1 s, so the following wait includes
        // it.
        ui.Invoke("PlayCollectSound", 0);
        Play("wait 0.5");
        // Asked for again within a second of the first coin sound, nothing new is printed.
        Assert.Equal(1, Printed("Sound: Clip7"));
        Play("wait 0.8");
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
        // Once more than a second has passed, the same call prints the coin sound a second time.
        ui.Invoke("PlayCollectSound", 0);
        Play("wait 0.1");
        Assert.Equal(2, Printed("Sound: Clip7"));
    }

    [Fact]
    public void EachScreenShowsItsPanelAndHidesTheOthers() {
        Start();
        // Each row holds the line given to Play after GameMenu, then the panels expected
        // afterwards. GameOver's row has none, so it must leave every listed panel hidden.
        foreach (string[] screen in new[] { new[] { "GameSplash", "SplashPanel" }, new[] { "Gamestart", "GamePanel" }, new[] { "GameOver" },
            new[] { "GameLogin", "LoginPanel" }, new[] { "LevelComplete", "LevelCompletePanel" }, new[] { "LevelFailed", "LevelFailedPanel" },
            new[] { "ChallengeFinish", "ChallengeCompletePanel" }, new[] { "MultiFinish", "MultiPlayerFinish" }, new[] { "ShowSettings", "SettingsPanel" },
            new[] { "ShowCredits", "CreditsPanel" }, new[] { "ContactUs", "ContactUsPanel" }, new[] { "Lobby", "LobbyPanel" }, new[] { "CloseShop", "MenuPanel" } }) {
            Play("GameMenu", screen[0]);
            Assert.Equal(screen.Skip(1), ShownPanels());
        }
        Play("GameOver");
        Assert.Equal(GAMESTATE.OVER, GameManager.gameState);
        Play("GameMenu");
        Assert.Equal(GAMESTATE.MENU, GameManager.gameState);
    }

    [Fact]
    public void EscapeClosesTheShopThenReturnsToTheMenuThenStepsBackWithinIt() {
        Start();
        // Order being checked: an open shop or ad bar takes the Escape without raising the quit
        // panel, and on a bare menu Escape toggles the quit panel. Credits step back to settings,
        // then settings back to the menu.
        Play("Escape");
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
        Play("OpenShop", "Escape");
        Assert.False(Shown("shopPanel"));
        Assert.False(Shown("QuitPanel"));
        Play("OpenAdBar", "Escape");
        Assert.False(Shown("AdBar"));
        Assert.False(Shown("QuitPanel"));
        Play("Escape");
        Assert.True(Shown("QuitPanel"));
        Play("Escape");
        Assert.False(Shown("QuitPanel"));
        Play("ShowCredits", "Escape");
        Assert.Equal(new[] { "SettingsPanel" }, ShownPanels());
        Play("Escape");
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
    }

    [Fact]
    public void LevelBrowserOpensOnTheFirstWorldAndGoesToTheLevelsOfTheWorldShown() {
        // HigestIndex is the preference key as written. A value of 14 puts the unlock inside the
        // second world, which starts at level 11.
        PlayerPrefs.SetInt("HigestIndex", 14);
        Start();
        Play("GameMenu", "ShowLevels");
        Assert.Equal(new[] { "LevelsPanel" }, ShownPanels());
        Assert.Equal("1/12", ui.StageNoInfo.text);
        Assert.Equal("World 1", ui.PlanetName.text);
        // Two steps forward and one back leave world 2, whose StartIndex is 11; the expected
        // LevelIndex is 10, one below it.
        Play("NextPlanet", "NextPlanet", "PreviousPlanet", "GoToLevel");
        Assert.Equal(10, GameManager.instance.LevelIndex);
        Assert.Equal(new[] { "GamePanel" }, ShownPanels());
    }

    [Fact]
    public void WorldsLockAboveTheHighestIndexCountsAreCappedAndBrowsingWraps() {
        PlayerPrefs.SetInt("HigestIndex", 14);
        Start();
        Play("ShowLevels");
        // With HigestIndex 14, world 1 is fully open at 10/10 and world 2 shows 14 - 10 = 4/10.
        // World 3, which starts at 21, shows 0/10, the locked image PlanetsImg22, the text Locked
        // and a button that cannot be pressed.
        Assert.Equal("10/10", ui.UnlockedInStageInfo.text);
        Assert.Equal("PlanetsImg0", ui.PlanetImg.sprite.name);
        Play("NextPlanet");
        Assert.Equal("4/10", ui.UnlockedInStageInfo.text);
        Assert.True(ui.PlanetImg.GetComponent<UnityEngine.UI.Button>().interactable);
        Play("NextPlanet");
        Assert.Equal("0/10", ui.UnlockedInStageInfo.text);
        Assert.Equal("PlanetsImg22", ui.PlanetImg.sprite.name);
        Assert.Equal("Locked", ui.PlanetDescription.text);
        Assert.False(ui.PlanetImg.GetComponent<UnityEngine.UI.Button>().interactable);
        // ShowLevels returns to world 1, so PreviousPlanet wraps to the last of the 12 worlds, and
        // NextPlanet from there wraps back to the first.
        Play("ShowLevels", "PreviousPlanet");
        Assert.Equal("12/12", ui.StageNoInfo.text);
        Play("NextPlanet");
        Assert.Equal("1/12", ui.StageNoInfo.text);
    }

    [Fact]
    public void ModesShowTheRapidFirePopupUntilItsPreferenceIsSetThenTheHighScores() {
        Start();
        Play("GameMenu", "ShowModes");
        // Without the rapidFire key the popup opens over the menu instead of ModesPanel, and the
        // noCoin notice stays hidden.
        Assert.True(Shown("PopupPanel"));
        Assert.False(Shown("noCoin"));
        Assert.Equal(new[] { "MenuPanel" }, ShownPanels());
        PlayerPrefs.SetInt("rapidFire", 1);
        PlayerPrefs.SetInt("maxKO", 12);
        Play("ShowModes");
        Assert.Equal(new[] { "ModesPanel" }, ShownPanels());
        Assert.False(Shown("PopupPanel"));
        Assert.Equal("12", ui.HighScores[0].text);
    }

    [Fact]
    public void AMissingHighScoreShowsBlankAndSlotSevenShowsTheMultiplayerBest() {
        PlayerPrefs.SetInt("rapidFire", 1);
        PlayerPrefs.SetInt("maxKO3", 0);
        PlayerPrefs.SetInt("maxKO7", 5);
        Start();
        Play("ShowModes");
        // maxKO3 stored as 0 shows "0", so a stored zero differs from a missing key, which shows
        // blank. Slot 7 stays blank although maxKO7 is 5; the next assertion shows that it reads
        // maxKOMulti instead.
        Assert.Equal(new[] { "", "", "", "0", "", "", "", "" }, ui.HighScores.Select(h => h.text));
        PlayerPrefs.SetInt("maxKOMulti", 9);
        Play("ShowModes");
        Assert.Equal("9", ui.HighScores[7].text);
    }

    [Fact]
    public void SetSoundMutesAndUnmutesAndTheChoiceOutlastsARestart() {
        Start();
        // The argument names the slash icon's object. Muting disables both AudioController's
        // source and the main camera's listener.
        Play("SetSound SoundSlash");
        Assert.False(AudioController.Instance.audio.enabled);
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.True(Shown("SoundSlash"));
        // Restarting reads the saved choice back, and the second toggle stores Sound as 1.
        Start();
        Assert.False(AudioController.Instance.audio.enabled);
        Play("SetSound SoundSlash");
        Assert.True(AudioController.Instance.audio.enabled);
        Assert.True(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.False(Shown("SoundSlash"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
    }

    [Fact]
    public void TheGameAsksForABannerTheMenuDestroysItAndNoAdsStopsIt() {
        Start();
        Play("Gamestart");
        Assert.Equal(1, Printed("Banner: shown"));
        Play("GameMenu");
        Assert.Equal(1, Printed("Banner: destroyed"));
        ui.Gamestart();
        ui.GameMenu();
        Play("wait 0.1");
        Assert.Equal(1, Printed("Banner: shown"));
        Assert.Equal(4, Printed("Banner: destroyed"));
        // After the purchase, the two loading prints are the ones from before it, so no further
        // banner is asked for. The shop still opens, with its NoAds button hidden.
        ui.NoAdsCallBack();
        Play("Gamestart", "GameMenu", "OpenShop");
        Assert.Equal(2, Printed("Banner: loading"));
        Assert.False(Shown("NoAdsButton"));
        Assert.True(Shown("shopPanel"));
    }

    [Fact]
    public void AWatchedAdPays25CoinsAfterTheEventRecordsTheBalanceSkippedFailedAndInRoomPayNothing() {
        Start();
        Play("GameMenu", "WatchAd");
        // The event is printed with coins=0, the balance before payment, and the 25 coins follow.
        // Skipped and Failed results then leave the balance at 25.
        Assert.Equal(1, Printed("Analytics: WatchFreeAd coins=0"));
        Assert.Equal(25, GameManager.totalPoints);
        Assert.Equal("25", ui.scoreMain.text);
        Assert.True(Shown("GetRewardPanel"));
        ui.RewardAdditionalCoins(ShowResult.Skipped);
        ui.RewardAdditionalCoins(ShowResult.Failed);
        // With a room set, WatchAd plays no ad: the rewardedVideo print stays at one and no coins
        // are added. The restart shows that the 25 coins were saved.
        PhotonNetwork.room = new Room();
        Play("WatchAd");
        Assert.Equal(25, GameManager.totalPoints);
        Assert.Equal(1, Printed("Ad: rewardedVideo"));
        Start();
        Assert.Equal("25", ui.scoreMain.text);
    }

    [Fact]
    public void NoticesCloseTheAdBarHideAfterFourSecondsAndHoldEscapeMeanwhile() {
        Start();
        Play("GameMenu");
        foreach (string[] notice in new[] { new[] { "OnFinishedAd", "EnjoyRewardPanel" }, new[] { "OnAdFailed", "AdfailedPanel" } }) {
            // While a notice is up, Escape neither leaves the ad bar open nor opens the quit
            // panel. 3.4 s later the notice is still shown, 0.2 s after that it is gone, and
            // Escape opens the quit panel again.
            Play("OpenAdBar", notice[0], "Escape");
            Assert.False(Shown("AdBar"));
            Assert.False(Shown("QuitPanel"));
            Play("wait 3.4");
            Assert.True(Shown(notice[1]));
            Play("wait 0.2");
            Assert.False(Shown(notice[1]));
            Play("Escape");
            Assert.True(Shown("QuitPanel"));
            Play("ClosePopUp QuitPanel");
        }
    }

    [Fact]
    public void SettingsShowSignOutWhileSignedInAndSignInOnceTheLogOutTweenIsDone() {
        Start();
        Play("ShowSettings");
        Assert.True(Shown("signoutGO"));
        Assert.False(Shown("signInGO"));
        Play("OnLogOut");
        Assert.True(Shown("signoutGO"));
        Play("wait 1");
        Assert.False(Shown("signoutGO"));
        Assert.True(Shown("signInGO"));
    }

    [Fact]
    public void ScoresAreReportedOnlyWhenSignedInAndRankOneEarnsTheAchievement() {
        Start();
        Play("ChallengeFinish", "ShowAchievements");
        Assert.Equal(0, Printed("ACHIEVEMENT_ID"));
        Play("OnAddScoreToLeaderBorad 120 LEADERBOARD_ID", "ChallengeFinish", "ShowAchievements");
        Assert.Equal(1, Printed("ACHIEVEMENT_ID 100%"));
        // Once signed out, 130 is not reported: there is one success message in all, and the board
        // still holds 120.
        Play("OnLogOut", "OnAddScoreToLeaderBorad 130 LEADERBOARD_ID", "ShowLeaderboards");
        Assert.Equal(1, Printed("Update Score Success"));
        Assert.Equal(1, Printed("LEADERBOARD_ID 120"));
    }

    [Fact]
    public void TheLobbyConnectsOnlyWhenDisconnectedAndTheMenuLeavesTheRoom() {
        Start();
        Play("Lobby", "Lobby");
        Assert.Equal(1, Printed("Photon: connected, game version Ver1.3"));
        PhotonNetwork.room = new Room();
        Play("GameMenu");
        Assert.Null(PhotonNetwork.room);
    }

    [Fact]
    public void LinksOpenThePagesAndAMailWithSpacesAsPercent20() {
        Start();
        Play("OpenFaceBook", "OpenTwitter", "SendEmail");
        Assert.Equal(1, Printed("Open URL: https://www.facebook.com/examplestudio"));
        Assert.Equal(1, Printed("Open URL: https://twitter.com/examplestudio"));
        Assert.Matches("Open URL: mailto:support@studio.example\\?subject=Support(%20\\w+)+&body=\n", output.ToString());
    }

    [Fact]
    public void PopupsOpenAndCloseAndQuitEndsThePlayer() {
        Start();
        Play("GameMenu", "RewardPopUp", "GetReward", "LoginPopUp", "QuitPopUp");
        // Each popup opens without closing the others, so all four are up together.
        Assert.True(new[] { "WatchAdsPanel", "GetRewardPanel", "EnterLoginPanel", "QuitPanel" }.All(Shown));
        Play("ClosePopUp QuitPanel");
        Assert.False(Shown("QuitPanel"));
        Play("QuitGame");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void ButtonClickSoundPlaysTheClickWhileSoundIsOn() {
        Start();
        // The second click comes after muting, and the disabled source prints nothing, so only one
        // Clip0 line appears.
        Play("ButtonClickSound", "SetSound SoundSlash", "ButtonClickSound");
        Assert.Equal(1, Printed("Sound: Clip0"));
    }
}
