/*
 * Drives the game's screen flow by switching panel GameObjects on and off; most screen methods
 * activate one panel and deactivate the rest. Update runs a daily-reward clock kept in
 * PlayerPrefs. It advances a streak of consecutive days and opens the chest panel, and the collect
 * flow (OpenCollect, then CollectAllCoins) animates coins into the shared GameManager.totalPoints.
 * The class also handles the Escape (back) key, pages through worlds from SolvavanDictionary for
 * level select, shows a bottom banner ad only during gameplay, grants coins for rewarded videos,
 * and signs into Google Play Games for leaderboards and achievements. Awake must run before Start,
 * because Start reads Diction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.Networking;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Screen switching and menu features for the game. This object must also carry UserData and
/// SolvavanDictionary, which Awake takes from it.
/// </summary>
public class UIController : MonoBehaviour {

    /// <summary>
    /// Panel references assigned in the Inspector. Not every screen method touches every panel, so
    /// a panel that one method leaves alone keeps whatever state it had before.
    /// </summary>
    public GameObject GamePanel, NoAdsButton, MenuPanel, SplashPanel, shopPanel, LoginPanel, LevelCompletePanel, LevelFailedPanel, ChallengeCompletePanel, QuitPanel, SettingsPanel, ContactUsPanel, CreditsPanel, PopupPanel, GetRewardPanel, ModesPanel, WatchAdsPanel, LevelsPanel, freeCoins;
    public GameObject FbLeaderboardPanel, EnterLoginPanel;
    public GameObject signInGO, signoutGO;
    public GameObject LobbyPanel;
    public GameObject DailyRewardPanel, AdfailedPanel;
    public Text t;
    public TextMeshProUGUI scoreMain;
    public InputField email;
    public InputField username;
    UserData userdata;
    /// <summary>
    /// Held in a field because CheckAchievement creates the leaderboard and the asynchronous
    /// callback onLeaderboardLoadComplete later reads its localUserScore.
    /// </summary>
    private ILeaderboard lb;
    public GameObject MultiPlayerFinish;
    public Text[] HighScores;
    /// <summary>
    /// Index into Diction.WorldInfo for the level-select screen. NextPlanet and PreviousPlanet keep
    /// it in the range 0 to Count - 1, and ShowLevels resets it to 0.
    /// </summary>
    int CurrentPlanet;
    /// <summary>
    /// Indexed by world number. Element 22 is used as the locked picture, and Start makes every
    /// world from index 11 onward reuse element 10, so the array must be at least as long as
    /// WorldInfo and longer than 22.
    /// </summary>
    public Sprite[] PlanetsImg;
    public TextMeshProUGUI PlanetName;
    public Image PlanetImg;
    public Text PlanetDescription;
    SolvavanDictionary Diction;
    /// <summary>
    /// Moment after which the next daily reward becomes due while the menu is open; saved under
    /// "RewardTime".
    /// </summary>
    System.DateTime RewardTime;
    /// <summary>
    /// ConsecutiveDays is the streak position from 1 to 9 inside a batch. RewardBatch counts
    /// finished 9-day cycles and offsets both the day labels and the coin amounts.
    /// </summary>
    int ConsecutiveDays, RewardBatch;
    /// <summary>
    /// Set by DailyReward for today's chest and read by CollectAllCoins and Finished.
    /// </summary>
    int CoinsToCollect;
    public Transform JarPanel;
    public GameObject AdBar, EnjoyRewardPanel;
    private BannerView banner;
    /// <summary>
    /// Decides what OnBannerLoaded does with a banner whose load finishes later: show it during
    /// gameplay, or destroy it if the player has already gone back to the menu.
    /// </summary>
    private bool BannerShowing;
    public GameObject SoundSlash;
    public TextMeshProUGUI StageNoInfo, UnlockedInStageInfo;
    public Sprite ChestOpen, ChestClosed;
    public Text AddCoinsText;
    public GameObject OpeningAnimation, CoinSprite;
    public Color MaskNormal, MaskSelected, BGNormal, BGSelected, TextSelected;
    public GameObject RewardCoinsDeactivate, ComeBackText;
    /// <summary>
    /// Two-phase flag for CollectAllCoins: false means coins are still to be handed out, and true
    /// means the next call closes the reward screen.
    /// </summary>
    bool Collected;
    /// <summary>
    /// Time.time of the last collect sound, used by PlayCollectSound to play it at most once per
    /// second.
    /// </summary>
    float LastCollectSound;
    void Awake() {
        userdata = this.GetComponent<UserData>();
        Diction = GetComponent<SolvavanDictionary>();
    }
    public void Start() {
        if (PlayerPrefs.HasKey("RewardTime")) {
            // Parsed with the invariant culture to match the format Update writes. A string saved
            // in another format would make Parse throw.
            RewardTime = System.DateTime.Parse(PlayerPrefs.GetString("RewardTime"), System.Globalization.CultureInfo.InvariantCulture);
            ConsecutiveDays = PlayerPrefs.GetInt("Days");
            RewardBatch = PlayerPrefs.GetInt("RewardBatch");
        }
        else {
            // On first run the reward is due at once. The first menu Update moves ConsecutiveDays
            // from 0 to 1 and opens the Day 1 chest.
            RewardTime = System.DateTime.Now;
            ConsecutiveDays = 0;
            RewardBatch = 0;
        }
        // Worlds from index 11 onward share the picture at index 10.
        for(int a = 11; a < Diction.WorldInfo.Count; a++) {
            PlanetsImg[a] = PlanetsImg[10];
        }
        // The slash is set visible when the saved value is 1, and SetSound then flips it. So a
        // saved 1 ends with the slash hidden and sound on, and a saved 0 ends with the slash shown
        // and sound muted.
        SoundSlash.SetActive(PlayerPrefs.GetInt("Sound", 1) == 1);
        SetSound(SoundSlash);
        // Login must run before any screen that casts Social.Active to PlayGamesPlatform, such as
        // ShowSettings.
        Login();
        GameMenu();
    }
    /// <summary>
    /// Does nothing when GameManager.noads is set. An existing banner is destroyed before a new one
    /// replaces it, so only one is ever held. LoadAd finishes asynchronously, and OnBannerLoaded
    /// then decides from BannerShowing whether to show the banner.
    /// </summary>
    private void RequestBanner() {
        if(!GameManager.noads) {
            if (banner != null) {
                banner.Destroy();
            }

            banner = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.SmartBanner, AdPosition.Bottom);
            // Load a banner ad.
            banner.LoadAd(new AdRequest.Builder().AddKeyword("game").TagForChildDirectedTreatment(false).Build());
            banner.OnAdLoaded += OnBannerLoaded;
            banner.OnAdFailedToLoad += (sender, e) => {
                Debug.Log("Failed to Load Ad");
            };
            banner.OnAdClosed += (sender, e) => {
                Debug.Log("Closed Ad");
            };
            banner.OnAdOpening += (sender, e) => {
                Debug.Log("Ad Opened");
        };
        }
    }
    /// <summary>
    /// Builds a request tagged as child-directed with two registered test devices. RequestBanner
    /// builds its own request inline.
    /// </summary>
    private AdRequest CreateAdRequest() {
        return new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2")
            .AddKeyword("game").TagForChildDirectedTreatment(true).Build();
    }
    /// <summary>
    /// Saves the "NoAds" flag, hides the purchase button and removes any current banner.
    /// </summary>
    public void NoAdsCallBack() {
        PlayerPrefs.SetInt("NoAds", 1);
        NoAdsButton.SetActive(false);
        if (banner != null) {
            banner.Destroy();
        }
    }
    /// <summary>
    /// A banner that loads after GameMenu has cleared BannerShowing is destroyed, so no ad appears
    /// over the menu.
    /// </summary>
    private void OnBannerLoaded(object sender, EventArgs e) {
        if(BannerShowing) {
            banner.Show();
        }
        else {
            banner.Destroy();
        }
    }
    public void OpenShop() {
        // The no-ads button is hidden only when ads are already off; otherwise it keeps its last
        // state.
        if(GameManager.noads) {
            NoAdsButton.SetActive(false);
        }
        shopPanel.SetActive(true);
    }
    public void CloseShop() {
       GameMenu(); 
    }
    private void Update() {
        // The reward clock only ticks while the menu is visible, so a reward never interrupts
        // gameplay.
        if (System.DateTime.Now > RewardTime && MenuPanel.activeInHierarchy) {
            // More than a day late, meaning past the midnight after the due time, resets the
            // streak to day 1 of batch 0. Otherwise days 1–8 advance by one, and day 9 wraps to
            // day 1 of the next batch; for example, day 9 of batch 0 becomes day 1 of batch 1,
            // whose jars read Day 10 to Day 18.
            if(System.DateTime.Now > RewardTime.AddDays(1))
            {
                ConsecutiveDays = 1;
                RewardBatch = 0;
            }
            else if(ConsecutiveDays < 9)
            {
                ConsecutiveDays++;
            }
            else
            {
                ConsecutiveDays = 1;
                RewardBatch++;
            }
            // The next reward falls due at the coming local midnight, not 24 hours after this
            // claim.
            RewardTime = System.DateTime.Now.Date.AddDays(1);
            // The time is saved in the invariant culture's format and read back in Start under the
            // same culture, so a change of the device's region does not break it.
            PlayerPrefs.SetString("RewardTime", RewardTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The streak is saved together with the time so that Start can restore all three
            // values.
            PlayerPrefs.SetInt("Days", ConsecutiveDays);
            PlayerPrefs.SetInt("RewardBatch", RewardBatch);
            if(ConsecutiveDays > 0)
            {
                DailyReward();
            }
        }
        // The back key closes the topmost layer in this priority order: shop, then any gameplay,
        // result, settings, levels or reward screen, then the menu's ad bar or quit prompt, then
        // contact and credits back to settings.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (shopPanel.activeSelf) {
                shopPanel.SetActive(false);
            }
            else if (LevelCompletePanel.activeSelf || GamePanel.activeSelf || SettingsPanel.activeSelf || LevelsPanel.activeSelf || DailyRewardPanel.activeSelf || GameManager.instance.LevelCompletePanel.activeSelf) {
                GameMenu();
                // Returning to the menu cancels pending Invoke calls on both this object and
                // GameManager, and stops GameManager's coroutines, so no timed step from the left
                // screen runs later.
                CancelInvoke();
                GameManager.instance.CancelInvoke();
                GameManager.instance.StopAllCoroutines();
            }
            else if (MenuPanel.activeSelf) {
                if (AdBar.activeSelf)
                {
                    AdBar.SetActive(false);
                }
                else
                {
                    // Back is ignored while a reward or failure notice is showing; those notices
                    // close themselves after four seconds.
                    if (EnjoyRewardPanel.activeSelf || AdfailedPanel.activeSelf)
                    {

                    }
                    else
                    {
                        if (QuitPanel.activeSelf)
                            QuitPanel.SetActive(false);
                        else
                            QuitPopUp();
                    }
                }
            }
            else if (ContactUsPanel.activeSelf || CreditsPanel.activeSelf) {
                ShowSettings();
            }
        }
    }
    public void OpenAdBar()
    {
        AdBar.SetActive(true);
    }
    public void CloseAdBar()
    {
        AdBar.SetActive(false);
    }
    public void OnFinishedAd()
    {
        EnjoyRewardPanel.SetActive(true);
        CloseAdBar();
        // Invoked by method name, so renaming TurnoffRewardEnjoy breaks this timer without a
        // compile error.
        Invoke("TurnoffRewardEnjoy", 4.0f);

    }
    void TurnoffRewardEnjoy()
    {
        EnjoyRewardPanel.SetActive(false);
    }
    public void OnAdFailed()
    {
        AdfailedPanel.SetActive(true);
        CloseAdBar();
        // Same name-based timer as OnFinishedAd, here for TurnOffFailed.
        Invoke("TurnOffFailed", 4.0f);


    }
    void TurnOffFailed()
    {
        AdfailedPanel.SetActive(false);
    }
    /// <summary>
    /// Adds the whole daily reward in one step and saves it, with no coin animation.
    /// </summary>
    void Finished()
    {
        GameManager.totalPoints += CoinsToCollect;
        scoreMain.text = GameManager.totalPoints.ToString();
        PlayerPrefs.SetInt("Coins", GameManager.totalPoints);
    }
    /// <summary>
    /// Starts the chest-opening animation and schedules the first, coin-granting phase of
    /// CollectAllCoins after three seconds.
    /// </summary>
    public void OpenCollect() {
        ComeBackText.SetActive(false);
        OpeningAnimation.SetActive(true);
        AddCoinsText.gameObject.SetActive(false);
        Collected = false;
        Invoke("CollectAllCoins", 3);
    }
    public void CollectAllCoins() {
        // The second call closes the animation and returns to the menu.
        if (Collected) {
            OpeningAnimation.SetActive(false);
            GameMenu();
        }
        else {
            // If a button calls this before the three-second timer fires, the pending call is
            // dropped. A single four-second call then takes the flow to its closing phase.
            CancelInvoke("CollectAllCoins");
            Invoke("CollectAllCoins", 4f);
            ComeBackText.SetActive(true);
            RewardCoinsDeactivate.GetComponentInParent<Animator>().enabled = false;
            RewardCoinsDeactivate.SetActive(false);
            Collected = true;
            List<GameObject> CoinList = new List<GameObject>();
            AddCoinsText.text = string.Format("+{0}", CoinsToCollect);
            AddCoinsText.gameObject.SetActive(true);
            // One sprite is spawned per coin, and each one adds exactly one coin when its flight
            // ends. For example, a 15-coin chest spawns 15 sprites and adds 15 coins in total.
            for (int a = 0; a < CoinsToCollect; a++) {
                // Spawned at a random x between -100 and 100 on the y = 0 line.
                GameObject ThisCoin = Instantiate(CoinSprite, Vector3.right * UnityEngine.Random.Range(-100, 100), Quaternion.identity);
                CoinList.Add(ThisCoin);

            }
            // The sound is timed for around when the first coins reach the score.
            Invoke("PlayCollectSound", 2);
            foreach (GameObject Coin in CoinList) {
                // Each coin first scatters to a random point within ±200 over 0.5 seconds, then
                // flies to the score text in 0.5 to 1.5 seconds.
                LeanTween.move(Coin, new Vector3(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200)), 0.5f).setOnComplete(() => {
                    float FlightTime = UnityEngine.Random.Range(0.5f, 1.5f);
                    LeanTween.move(Coin, scoreMain.transform.position, FlightTime).setOnComplete(() => {
                        Destroy(Coin);
                        GameManager.totalPoints++;
                        scoreMain.text = GameManager.totalPoints.ToString();
                        // Saved after every coin, so an interrupted collection keeps the coins
                        // that already landed.
                        PlayerPrefs.SetInt("Coins", GameManager.totalPoints); //after calc. saving score in playerprefs
                    });
                });

            }
        }
    }
    void PlayCollectSound() {
        if (Time.time - LastCollectSound > 1) {
            LastCollectSound = Time.time;
            // Clip slot 7 of the AudioController list is the collect sound.
            AudioController.Instance.PlayAudio(AudioController.Instance.Clip[7]);
        }
    }
    /// <summary>
    /// Needs ConsecutiveDays between 1 and JarPanel.childCount, because it indexes the jar at
    /// ConsecutiveDays - 1. Each jar child must have Chest, Light, Mask, BG, NumberText, Reward and
    /// Black children, or Find returns null and the call throws.
    /// </summary>
    private void DailyReward()
    {
        OpeningAnimation.SetActive(false);
        // Every jar is first reset to closed, dark and not clickable, then relabelled with the
        // batch offset; for example, jar 0 in batch 1 reads "Day 10".
        for(int a = 0; a < JarPanel.childCount; a++)
        {
            JarPanel.GetChild(a).Find("Chest").GetChild(0).gameObject.SetActive(false);
            JarPanel.GetChild(a).Find("Chest").GetComponent<Image>().sprite = ChestClosed;
            JarPanel.GetChild(a).Find("Light").gameObject.SetActive(false);
            JarPanel.GetChild(a).GetComponent<Button>().interactable = false;
            JarPanel.GetChild(a).Find("Mask").GetComponent<Image>().color = MaskNormal;
            JarPanel.GetChild(a).Find("BG").GetComponent<Image>().color = BGNormal;
            JarPanel.GetChild(a).Find("NumberText").GetComponent<TextMeshProUGUI>().color = Color.white;
            JarPanel.GetChild(a).Find("Reward").gameObject.SetActive(false);
            JarPanel.GetChild(a).Find("Black").gameObject.SetActive(true);
            JarPanel.GetChild(a).Find("NumberText").GetComponent<TextMeshProUGUI>().text = string.Format("Day {0}", a + 1 + (RewardBatch * 9));
        }
        // Jars for days already claimed in this batch are shown open with their amount (a + 2 + 9
        // × batch) × 5. For example, jar 0 in batch 0 shows 10.
        for(int a = 0; a < ConsecutiveDays - 1; a++)
        {
            JarPanel.GetChild(a).Find("Chest").GetComponent<Image>().sprite = ChestOpen;
            
            RectTransform RewardRect = JarPanel.GetChild(a).Find("Reward").GetComponent<RectTransform>();
            RewardRect.GetComponent<Text>().text = ((2 + a + RewardBatch * 9) * 5).ToString();
            RewardRect.GetComponent<Text>().fontSize = 30;
            RewardRect.anchoredPosition = Vector3.zero;
            RewardRect.gameObject.SetActive(true);
            RewardRect.GetChild(0).gameObject.SetActive(true);
        }
        // Uses the same formula for today's jar: day 3 of batch 0 gives (3 + 1) × 5 = 20 coins.
        CoinsToCollect = (ConsecutiveDays + 1 + RewardBatch * 9) * 5;
        MenuPanel.SetActive(false);
        // Only today's jar becomes clickable and highlighted.
        JarPanel.GetChild(ConsecutiveDays - 1).GetComponent<Button>().interactable = true;
        JarPanel.GetChild(ConsecutiveDays - 1).Find("Mask").GetComponent<Image>().color = MaskSelected;
        JarPanel.GetChild(ConsecutiveDays - 1).Find("BG").GetComponent<Image>().color = BGSelected;
        JarPanel.GetChild(ConsecutiveDays - 1).Find("Light").gameObject.SetActive(true);
        JarPanel.GetChild(ConsecutiveDays - 1).Find("Black").gameObject.SetActive(false);
        DailyRewardPanel.SetActive(true);
    }

    public void NextPlanet()
    {
        CurrentPlanet++;
        // Wraps past the last world back to the first; with 23 worlds, index 22 goes to 0.
        if(CurrentPlanet > Diction.WorldInfo.Count - 1)
        {
            CurrentPlanet = 0;
        }
        DisplayPlanet();
    }
    public void PreviousPlanet()
    {
        CurrentPlanet--;
        if (CurrentPlanet < 0)
        {
            CurrentPlanet = Diction.WorldInfo.Count - 1;
        }
        DisplayPlanet();
    }
    public void GoToLevel()
    {
        // The index is set before StartLevel is called, and it is one less than the world's first
        // level index.
        FindObjectOfType<GameManager>().SetIndex(Diction.WorldInfo[CurrentPlanet].StartIndex - 1);
        FindObjectOfType<GameManager>().StartLevel();
    }
    void DisplayPlanet()
    {
        StageNoInfo.text = string.Format("{0}/{1}", CurrentPlanet + 1, Diction.WorldInfo.Count);
        // A world is locked when its first level is beyond the next playable level. With
        // HigestIndex 24, a world starting at 26 is locked. A missing key reads as 0, which leaves
        // only worlds that start at index 1 or below open.
        if (Diction.WorldInfo[CurrentPlanet].StartIndex > PlayerPrefs.GetInt("HigestIndex") + 1)
        {
            PlanetImg.sprite = PlanetsImg[22];
            PlanetImg.color = Color.gray;
            PlanetImg.transform.GetChild(0).gameObject.SetActive(false);
            PlanetImg.GetComponent<Button>().interactable = false;
            PlanetName.text = Diction.WorldInfo[CurrentPlanet].Name;
            PlanetDescription.text = "Locked";
            PlanetDescription.fontSize = 60;
            UnlockedInStageInfo.text = string.Format("0/{0}", Diction.WorldInfo[CurrentPlanet].LevelsInWorld);
        }
        else
        {
            PlanetImg.GetComponent<Button>().interactable = true;
            PlanetImg.color = Color.white;
            PlanetImg.sprite = PlanetsImg[CurrentPlanet];
            PlanetName.text = Diction.WorldInfo[CurrentPlanet].Name;
            PlanetImg.transform.GetChild(0).gameObject.SetActive(true);
            PlanetDescription.text = Diction.WorldInfo[CurrentPlanet].Info;
            PlanetDescription.fontSize = 35;
            // For HigestIndex 24 and a world starting at 21 with 10 levels, this gives 4, shown as
            // "4/10". The count is capped at LevelsInWorld, so earlier worlds read full.
            int UnlockedInThis = PlayerPrefs.GetInt("HigestIndex") + 1 - Diction.WorldInfo[CurrentPlanet].StartIndex;
            UnlockedInStageInfo.text = string.Format("{0}/{1}", Diction.WorldInfo[CurrentPlanet].LevelsInWorld > UnlockedInThis ? UnlockedInThis : Diction.WorldInfo[CurrentPlanet].LevelsInWorld, Diction.WorldInfo[CurrentPlanet].LevelsInWorld);
        }
    }
    public void GameSplash() {
        GameManager.gameState = GAMESTATE.MENU;
        GamePanel.SetActive(false);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(true);
        LoginPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }
    /// <summary>
    /// Clears BannerShowing and destroys the current banner, so a banner still loading is also
    /// destroyed when it arrives. It also leaves any Photon room, hides GameManager's own
    /// completion panel and refreshes the coin total.
    /// </summary>
    public void GameMenu() {
        BannerShowing = false;
        if (banner != null) {
            banner.Destroy();
        }
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
        GameManager.instance.LevelCompletePanel.SetActive(false);
        AdBar.SetActive(false);
        shopPanel.SetActive(false);
        EnjoyRewardPanel.SetActive(false);
        DailyRewardPanel.SetActive(false);
        GameManager.gameState = GAMESTATE.MENU;
        scoreMain.text = GameManager.totalPoints.ToString();
        GamePanel.SetActive(false);
        MultiPlayerFinish.SetActive(false);
        LobbyPanel.SetActive(false);
        MenuPanel.SetActive(true);
        EnterLoginPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(false);
        LoginPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }
    public void Lobby() {
        GameManager.gameState = GAMESTATE.MENU;
        scoreMain.text = GameManager.totalPoints.ToString();
        GamePanel.SetActive(false);
        MultiPlayerFinish.SetActive(false);
        LobbyPanel.SetActive(true);
        MenuPanel.SetActive(false);
        EnterLoginPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(false);
        LoginPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);

        // Connects only when disconnected, passing the game version string that Photon uses to
        // group players.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            PhotonNetwork.ConnectUsingSettings("Ver1.3");
    }
    public void Gamestart() {
        // The banner is requested and BannerShowing is set in the same call, so OnBannerLoaded
        // shows the banner once it has loaded.
        RequestBanner();
        BannerShowing = true;
        LoginPanel.SetActive(false);
        GamePanel.SetActive(true);
        LevelCompletePanel.SetActive(false);
        MenuPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }

    public void OpenFaceBook() {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    public void OpenTwitter() {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
    /// <summary>
    /// Sets the OVER state and hides the screens without showing a replacement panel.
    /// </summary>
    public void GameOver() {
        GameManager.gameState = GAMESTATE.OVER;
        GamePanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        MenuPanel.SetActive(false);
        LoginPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }

    public void GameLogin() {
        GamePanel.SetActive(false);
        LoginPanel.SetActive(true);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }

    public void LevelComplete() {
        GamePanel.SetActive(false);
        LevelCompletePanel.SetActive(true);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }

    public void LevelFailed() {
        GamePanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(true);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }

    public void ChallengeFinish() {
        GameManager.gameState = GAMESTATE.OVER;
        GamePanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(true);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
        // Checking the leaderboard rank begins as soon as the challenge result panel is shown.
        CheckAchievement();
    }
    public void MultiFinish() {
        GameManager.gameState = GAMESTATE.OVER;
        GamePanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        MultiPlayerFinish.SetActive(true);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
    }
    public void ShowLevels()
    {
        // The level screen always opens on the first world.
        CurrentPlanet = 0;
        DisplayPlanet();
        GamePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(true);
        ModesPanel.SetActive(false);
    }

    public void ShowModes() {
        GameManager.gameState = GAMESTATE.MENU;
        // A missing or zero "rapidFire" value shows the rapid-fire popup instead of the modes
        // screen.
        if (PlayerPrefs.GetInt("rapidFire") == 0) {
            RapidFirePopup();
        }
        else {
            GamePanel.SetActive(false);
            LoginPanel.SetActive(false);
            MenuPanel.SetActive(false);
            LevelCompletePanel.SetActive(false);
            PopupPanel.SetActive(false);
            SplashPanel.SetActive(false);
            ContactUsPanel.SetActive(false);
            SettingsPanel.SetActive(false);
            LevelFailedPanel.SetActive(false);
            ChallengeCompletePanel.SetActive(false);
            CreditsPanel.SetActive(false);
            LevelsPanel.SetActive(false);
            LobbyPanel.SetActive(false);
            ModesPanel.SetActive(true);
            if (PlayerPrefs.HasKey("maxKO"))
            {
                // Slot 0 reads "maxKO", and slot n reads "maxKO" followed by n. A score that was
                // never saved shows as empty text.
                HighScores[0].text = PlayerPrefs.GetInt("maxKO").ToString();
            }
            else
            {
                HighScores[0].text = string.Empty;
            }
            for(int a = 1; a < HighScores.Length; a++)
            {
                if (PlayerPrefs.HasKey("maxKO" + a))
                {
                    HighScores[a].text = PlayerPrefs.GetInt("maxKO" + a).ToString();
                }
                else
                {
                    HighScores[a].text = string.Empty;
                }
            }
            if (PlayerPrefs.HasKey("maxKOMulti"))
            {
                // Slot 7 is then overwritten with the multiplayer record, so HighScores needs at
                // least eight entries.
                HighScores[7].text = PlayerPrefs.GetInt("maxKOMulti").ToString();
            }
            else
            {
                HighScores[7].text = string.Empty;
            }
        }
    }

    public void ShowSettings() {
        GamePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(true);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        ModesPanel.SetActive(false);
        // The cast needs the Play Games platform to be active, which Login arranges at Start. The
        // sign-in and sign-out buttons mirror the authentication state.
        if (((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
            signoutGO.SetActive(true);
            signInGO.SetActive(false);
        }
        else {
            signoutGO.SetActive(false);
            signInGO.SetActive(true);
        }
    }
    

    public void ShowCredits() {
        GamePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        ModesPanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(true);
        LevelsPanel.SetActive(false);
    }

    public void ContactUs() {
        GamePanel.SetActive(false);
        LoginPanel.SetActive(false);
        MenuPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        ModesPanel.SetActive(false);
        SplashPanel.SetActive(false);
        ContactUsPanel.SetActive(true);
        SettingsPanel.SetActive(false);
        LevelFailedPanel.SetActive(false);
        ChallengeCompletePanel.SetActive(false);
        CreditsPanel.SetActive(false);
        LevelsPanel.SetActive(false);
    }

    public void ButtonClickSound()
    {
        AudioController.Instance.PlayAudio();
    }

    public void RewardPopUp()
    {
        WatchAdsPanel.SetActive(true);
    }

    public void GetReward()
    {
        GetRewardPanel.SetActive(true);
    }

    public void RapidFirePopup()
    {
        
            PopupPanel.SetActive(true);
            // The popup is always opened with its "noCoin" child hidden.
            PopupPanel.transform.Find("noCoin").gameObject.SetActive(false);
        
    }
    public void QuitPopUp()
    {
        QuitPanel.SetActive(true);
    }
    public void ClosePopUp(GameObject g)
    {
        g.SetActive(false);
    }
    /// <summary>
    /// g is the slash icon: a visible slash means muted. Each press flips the AudioController
    /// source, the main camera's AudioListener and GameManager.sound, and saves the result under
    /// "Sound".
    /// </summary>
    public void SetSound(GameObject g)
    {
        if (g.activeInHierarchy) {
            AudioController.Instance.audio.enabled = true;
            g.SetActive(false);
            Camera.main.GetComponent<AudioListener>().enabled = true;
            GameManager.sound = true;
            PlayerPrefs.SetInt("Sound", 1);
        }
        else {
            AudioController.Instance.audio.enabled = false;
            g.SetActive(true);
            Camera.main.GetComponent<AudioListener>().enabled = false;
            GameManager.sound = false;
            PlayerPrefs.SetInt("Sound", 0);
        }
    }

    //Achievements
    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void SendEmail()
    {
        string email = "support@studio.example";
        string subject = MyEscapeURL("Support Word Mine");
        string body = MyEscapeURL("");
        // Builds a mailto link with the escaped subject and body.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    public void WatchAd() {
        // Rewarded videos are offered only outside a multiplayer room. The analytics event records
        // the coin total from before any reward.
        if (PhotonNetwork.room == null) {
            ShowOptions Options = new ShowOptions();
            Options.resultCallback = RewardAdditionalCoins;
            Advertisement.Show("rewardedVideo", Options);
            Analytics.CustomEvent("WatchFreeAd", new Dictionary<string, object>
                {
                { "coins", GameManager.totalPoints }});
        }
    }
    public void RewardAdditionalCoins(ShowResult result) {
        // Only a fully watched video grants the 25 coins and saves them; failed and skipped videos
        // give nothing.
        switch (result) {
            case ShowResult.Finished:
                GetReward();
                GameManager.totalPoints += 25;
                scoreMain.text = GameManager.totalPoints.ToString();
                PlayerPrefs.SetInt("Coins", GameManager.totalPoints);
                break;
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
        }
    }
    public void LoginPopUp() {
        EnterLoginPanel.SetActive(true);
    }
    public void QuitGame() {
        Application.Quit();
    }

    public void Login() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        // authenticate user:
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                Debug.Log("Login Sucess");
                signoutGO.SetActive(true);
                signInGO.SetActive(false);
                // The name is stored in PlayerPrefs and then read back into GameManager.UserName.
                PlayerPrefs.SetString("name", Social.Active.localUser.userName);
                GameManager.UserName = PlayerPrefs.GetString("name");
                GameManager.UserID = Social.Active.localUser.id;
                Texture2D UserTexture = Social.Active.localUser.image;
                // The profile picture may not be loaded yet; in that case no sprite is built and
                // GameManager.UserImage keeps its previous value.
                if (UserTexture != null)
                    GameManager.UserImage = Sprite.Create(UserTexture, new Rect(0, 0, UserTexture.width, UserTexture.height), Vector2.zero);
            }
            else {
                signoutGO.SetActive(false);
                signInGO.SetActive(true);
            }
        });
    }

    #region CheckAchievement

    public void CheckAchievement() {
        // The leaderboard is filtered to the local user, so the loaded scores carry that user's
        // rank.
        string[] userID = new string[1] { Social.localUser.id };
        lb = Social.CreateLeaderboard();
        lb.id = "LEADERBOARD_ID";
        lb.SetUserFilter(userID);
        lb.LoadScores(onLeaderboardLoadComplete);
    }

    void onLeaderboardLoadComplete(bool success) {
        Debug.Log("onLeaderboardLoadComplete: " + success);
        if (success) {
            Debug.Log("rank == " + lb.localUserScore.rank);

            // A rank of 1 unlocks the achievement at 100 percent. A failed load only logs.
            if (lb.localUserScore.rank == 1) {
                Social.ReportProgress("ACHIEVEMENT_ID", 100f, null);
            }
        }
    }

    #endregion


    public void OnAddScoreToLeaderBorad(int lbscore, string lbID) {

        // Scores are reported only while signed in, and the outcome is only logged.
        if (Social.localUser.authenticated) {
            Social.ReportScore(lbscore, lbID, (bool success) => {
                if (success) {
                    Debug.Log("Update Score Success");
                }
                else {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }

    public void ShowLeaderboard() {
    }
    public void ShowLeaderboards() {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
    }
    public void OnLogOut() {
        ((PlayGamesPlatform)Social.Active).SignOut();
        // ShowSettings runs only after a one-second rotate tween on this object finishes; it then
        // re-reads the sign-in state to swap the buttons.
        LeanTween.rotate(this.gameObject, Vector3.one, 1.0f).setOnComplete(() => {
            ShowSettings();
        });


    }
}
