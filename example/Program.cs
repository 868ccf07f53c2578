/*
 * Drives UIController from the console as a player would. Build creates one scene object for each
 * public field of UIController, nests some under others from a table and hides those listed. Main
 * runs one frame, prints the scene, then reads lines until input ends or Engine.HasQuit is set.
 * Run turns each line into an Escape key, a wait, or a reflected call on UIController, and always
 * runs a frame afterwards. Show then walks the shown objects recursively and prints their texts,
 * sprites, colours and button states.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The start: plays the engine's part for UIController. It builds the scene, runs the frames, and turns
/// each typed line into the click or key a player gives, then prints what the player would see.
/// </summary>
public static class Program {
    public static void Main() {
        UIController ui = Scene.Build();
        // One frame runs before the first print, so the first view is taken after a frame, just as
        // each later view is taken after Run's frame.
        Engine.Frame();
        Console.WriteLine(Scene.Show(ui));
        string line;
        // HasQuit is checked before reading, so a quit ends the loop without waiting for another
        // line.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            try {
                Scene.Run(ui, line);
            }
            catch (Exception e) when (e is not TargetInvocationException) {
                // A line that names no scene object or gives no number; faults of the game still stop it.
                Console.WriteLine(e.Message);
            }
            Console.WriteLine(Scene.Show(ui));
        }
    }
}

/// <summary>The scene, built in code with blank art, as the engine would load it.</summary>
public static class Scene {

    // Objects that sit inside another; the rest sit on the canvas, the object of UIController.
    static readonly Dictionary<string, string> Parents = new Dictionary<string, string> {
        ["JarPanel"] = "DailyRewardPanel", ["OpeningAnimation"] = "DailyRewardPanel", ["ComeBackText"] = "DailyRewardPanel",
        ["AddCoinsText"] = "DailyRewardPanel", ["CoinSprite"] = "DailyRewardPanel", ["RewardCoinsDeactivate"] = "OpeningAnimation",
        ["PlanetName"] = "LevelsPanel", ["PlanetImg"] = "LevelsPanel", ["PlanetDescription"] = "LevelsPanel",
        ["StageNoInfo"] = "LevelsPanel", ["UnlockedInStageInfo"] = "LevelsPanel", ["HighScores"] = "ModesPanel",
        ["signInGO"] = "SettingsPanel", ["signoutGO"] = "SettingsPanel", ["email"] = "LoginPanel", ["username"] = "LoginPanel",
        ["NoAdsButton"] = "shopPanel", ["freeCoins"] = "MenuPanel",
    };
    /// <summary>
    /// Matched against the full object name, not the digit-trimmed name that the parent table uses.
    /// </summary>
    static readonly string[] Hidden = { "QuitPanel", "PopupPanel", "GetRewardPanel", "WatchAdsPanel", "EnjoyRewardPanel", "AdfailedPanel", "AdBar", "EnterLoginPanel", "OpeningAnimation", "ComeBackText" };

    public static UIController Build() {
        Engine.Reset();
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<AudioListener>();
        AudioController audio = new GameObject("Audio").AddComponent<AudioController>();
        audio.audio = audio.gameObject.AddComponent<AudioSource>();
        // Eight clips, indexes 0 to 7, so AudioController's Clip[0] and Clip[7] both exist.
        audio.Clip = Enumerable.Range(0, 8).Select(a => new AudioClip { name = "Clip" + a }).ToArray();
        UIController ui = new GameObject("Canvas").AddComponent<UIController>();
        ui.gameObject.AddComponent<UserData>();
        ui.gameObject.AddComponent<SolvavanDictionary>();
        // The panel sits under the canvas, so Show lists it under its spaced name when it is
        // active.
        new GameObject("GameManager").AddComponent<GameManager>().LevelCompletePanel = Make("GameManager LevelCompletePanel", ui.transform);
        // Each public field gets a value by its type; fields of any other type, such as int or
        // string, keep their defaults.
        foreach (FieldInfo field in typeof(UIController).GetFields()) {
            Type type = field.FieldType;
            if (type == typeof(Color)) {
                // A field whose name ends in "Selected" gets (1, 0.8, 0, 1), which Describe prints
                // as colour(1,0.8,0,1); every other colour is white and is left out of the print.
                field.SetValue(ui, field.Name.EndsWith("Selected") ? new Color(1, 0.8f, 0, 1) : Color.white);
            }
            else if (type == typeof(Sprite)) {
                field.SetValue(ui, new Sprite { name = field.Name });
            }
            else if (type == typeof(Sprite[])) {
                // Twenty-three sprites, indexes 0 to 22, each named after the field plus its
                // index.
                field.SetValue(ui, Enumerable.Range(0, 23).Select(a => new Sprite { name = field.Name + a }).ToArray());
            }
            else if (type == typeof(Text[])) {
                // Eight children named after the field with 0 to 7 appended, each holding a Text.
                field.SetValue(ui, Enumerable.Range(0, 8).Select(a => Make(field.Name + a, ui.transform).AddComponent<Text>()).ToArray());
            }
            else if (type == typeof(GameObject)) {
                field.SetValue(ui, Make(field.Name, ui.transform));
            }
            else if (type == typeof(Transform)) {
                field.SetValue(ui, Make(field.Name, ui.transform).transform);
            }
            else if (type.IsSubclassOf(typeof(Component))) {
                // For component fields such as Text, Image or Button, a new child of the canvas
                // gets that component added.
                field.SetValue(ui, Make(field.Name, ui.transform).AddComponent(type));
            }
        }
        foreach (GameObject o in Engine.Objects.ToList()) {
            // Digits 0 to 7 are trimmed, so an array element such as "HighScores3" matches
            // "HighScores" and moves under ModesPanel. Find throws if the named parent was never
            // made.
            if (Parents.TryGetValue(o.name.TrimEnd("01234567".ToCharArray()), out string parent)) {
                o.transform.parent = Find(parent).transform;
            }
            o.SetActive(!Hidden.Contains(o.name));
        }
        // The slots are made after the hide pass, so every slot and piece starts active. Each slot
        // is a button with seven parts; Chest gets a Glow child and Reward gets a Coin child.
        for (int a = 1; a <= 9; a++) {
            Transform slot = Make("Slot" + a, ui.JarPanel).transform;
            slot.gameObject.AddComponent<Button>();
            foreach (string part in new[] { "Chest", "Light", "Mask", "BG", "NumberText", "Reward", "Black" }) {
                GameObject piece = Make(part, slot);
                if (part == "Chest" || part == "Mask" || part == "BG") {
                    piece.AddComponent<Image>();
                }
                if (part == "NumberText") {
                    piece.AddComponent<TextMeshProUGUI>();
                }
                if (part == "Reward") {
                    piece.AddComponent<Text>();
                }
                if (part == "Chest" || part == "Reward") {
                    Make(part == "Chest" ? "Glow" : "Coin", piece.transform);
                }
            }
        }
        // noCoin is active itself but stays out of the print while PopupPanel is hidden.
        Make("noCoin", ui.PopupPanel.transform);
        ui.PlanetImg.gameObject.AddComponent<Button>();
        Make("Play", ui.PlanetImg.transform);
        ui.OpeningAnimation.AddComponent<Animator>();
        return ui;
    }

    static GameObject Make(string name, Transform parent) {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        return o;
    }

    /// <summary>
    /// Returns the first object with that name. The ArgumentException it throws on no match is
    /// printed by Main's catch.
    /// </summary>
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("No object in the scene is called " + name);

    /// <summary>
    /// Carries out one typed line: a public method of UIController and its arguments, "Escape" for that
    /// key, or "wait S" for S seconds of frames. At least one frame runs after it.
    /// </summary>
    public static void Run(UIController ui, string line) {
        // Empty entries are dropped, so a blank line only runs a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
        }
        else if (words[0] == "Escape") {
            Engine.Frame(KeyCode.Escape);
        }
        else if (words[0] == "wait" && words.Length == 2) {
            // "wait 1.5" runs 1.5 seconds of frames. A bad number throws FormatException, which
            // Main prints; "wait" with any other word count falls through to the method lookup.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else {
            // NoAdsCallBack is the store's purchase callback, and no store is here to call it.
            MethodInfo method = typeof(UIController).GetMethods().FirstOrDefault(m => m.Name == words[0] && m.Name != "NoAdsCallBack"
                && m.DeclaringType == typeof(UIController) && m.GetParameters().Length == words.Length - 1);
            if (method == null) {
                Console.WriteLine("No such button: " + line);
            }
            else {
                // A GameObject parameter is looked up by name; any other parameter is converted
                // from its word, so "3" becomes 3 for an int. A failed conversion throws before
                // Invoke and is printed, while an exception thrown inside the method arrives
                // wrapped in TargetInvocationException and ends the program.
                method.Invoke(ui, method.GetParameters().Select((p, a) => p.ParameterType == typeof(GameObject)
                    ? Find(words[a + 1]) : Convert.ChangeType(words[a + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            }
        }
        Engine.Frame();
    }

    /// <summary>
    /// What the player sees: a line for each object shown on the canvas, with the texts, sprites,
    /// colours and button states of it and of what is shown inside it.
    /// </summary>
    public static string Show(UIController ui) {
        return string.Join("\n", Children(ui.transform).Select(Describe));
    }

    static IEnumerable<Transform> Children(Transform t) {
        // Only activeSelf is checked, but recursion only enters objects that are shown, so an
        // inactive parent hides its whole subtree.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf);
    }

    static string Describe(Transform t) {
        List<string> parts = new List<string> { t.gameObject.name };
        Text text = t.GetComponent<Text>();
        TextMeshProUGUI textPro = t.GetComponent<TextMeshProUGUI>();
        Image image = t.GetComponent<Image>();
        Button button = t.GetComponent<Button>();
        // Empty texts are left out, so a blank label prints only its name.
        if (text != null && text.text != "") {
            parts.Add("\"" + text.text + "\"");
        }
        if (textPro != null && textPro.text != "") {
            parts.Add("\"" + textPro.text + "\"");
        }
        if (image != null && image.sprite != null) {
            parts.Add(image.sprite.name);
        }
        // Graphic covers Text, Image and TextMeshProUGUI. The 0.## format prints 0.8 as "0.8" and
        // 1 as "1".
        Graphic graphic = t.GetComponent<Graphic>();
        if (graphic != null && graphic.color != Color.white) {
            Color color = graphic.color;
            parts.Add(string.Format(CultureInfo.InvariantCulture, "colour({0:0.##},{1:0.##},{2:0.##},{3:0.##})", color.r, color.g, color.b, color.a));
        }
        if (button != null) {
            parts.Add(button.interactable ? "[button]" : "[button off]");
        }
        string inside = string.Join(", ", Children(t).Select(Describe));
        // Shown children follow in braces, for example "Slot1 [button] { Chest { Glow }, ... }".
        return string.Join(" ", parts) + (inside == "" ? "" : " { " + inside + " }");
    }
}
