// The start: does the host's part that Unity does for the game. It builds the scene in code, runs
// the frame loop (30 frames to a second of game time) and reads commands from standard input:
// tap NAME, wait SECONDS, show, offline, online. Art is a blank placeholder and clips are empty
// clips with names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;

// The background music of the engine library, which the library's caller derives; the music
// example below runs it.
public class MusicController : _BGSoundController { }

public static class Program
{
    /// <summary>
    /// Length of one frame of game time; Wait turns seconds into a count of these steps, so 0.5
    /// seconds is 15 frames.
    /// </summary>
    public const float FrameSeconds = 1f / 30;
    /// <summary>
    /// Set by BuildScene and used by Tap to turn an object's world position into the screen point
    /// of the press.
    /// </summary>
    public static Camera UICamera;

    public static void Main(string[] args)
    {
        // With music as the first argument only the music example runs; no scene is built and no
        // commands are read.
        if (args.Length > 0 && args[0] == "music")
        {
            MusicExample();
            return;
        }
        BuildScene();
        string line;
        // ReadLine returns null at the end of input, which ends the loop and the program.
        while ((line = Console.ReadLine()) != null)
        {
            // Splits at the first space only, so a name after tap keeps its own spaces; Trim turns
            // a blank line into the empty word that the empty case ignores.
            string[] words = line.Trim().Split(' ', 2);
            switch (words[0])
            {
                case "tap": Tap(words.Length > 1 ? words[1] : string.Empty); break;
                // The invariant culture reads 0.5 the same in every locale.
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(); break;
                // These set the reachability that StoreScript.CheckInternetConnection reads, so
                // ads are asked for only while online.
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "": break;
                default: Console.WriteLine("commands: tap NAME, wait SECONDS, show, offline, online"); break;
            }
        }
    }

    // The engine library's background music on its own: `dotnet run --project example -- music`.
    static void MusicExample()
    {
        Host.Reset();
        Application.loadedLevelName = "MainMenu";
        GameObject musicObject = new GameObject("Music");
        AudioSource source = musicObject.AddComponent<AudioSource>();
        MusicController music = musicObject.AddComponent<MusicController>();
        music.BGDefault = Clip("MenuMusic");
        music.BGMusics = new[] { Clip("Music_1"), Clip("Music_2"), Clip("Music_3") };
        // Each print first runs two frames, so the components have been stepped before the
        // source's clip, volume and mute are read; a source that is not playing prints nothing.
        Action<string> print = step =>
        {
            Wait(FrameSeconds * 2);
            Console.WriteLine(step + ": " + (source.isPlaying ? source.clip.name : "nothing") + " volume=" + source.volume + (source.mute ? " (muted)" : string.Empty));
        };
        print("scene MainMenu");
        // The level name changes before ChangeBGSound, so the call sees GamePlay as the loaded
        // level.
        Application.loadedLevelName = "GamePlay";
        _BGSoundController.ChangeBGSound();
        print("scene GamePlay");
        _BGSoundController.SetMusicVolume(50);
        print("SetMusicVolume(50)");
        _BGSoundController.IsMute = true;
        print("IsMute = true");
    }

    public static void Wait(float seconds)
    {
        // Rounds to the nearest whole frame: 0.5 seconds gives 15 steps of a thirtieth, and
        // anything under half a frame, such as 0.01, gives none, so no time passes.
        for (int frame = (int)Math.Round(seconds / FrameSeconds); frame > 0; frame--) Host.Step(FrameSeconds);
    }

    // A mouse press on one frame and its release on the next, over the active object of that name
    // that has a collider.
    public static void Tap(string name)
    {
        // Takes the first match in Host.Objects; inactive objects and those without a BoxCollider,
        // such as texts and containers, are passed over.
        GameObject target = Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<BoxCollider>() != null);
        if (target == null)
        {
            Console.WriteLine("nothing to tap named " + name);
            return;
        }
        // The press goes to the screen point of the target's position through UICamera, the camera
        // that GamePlayScripts raycasts from, so the ray can hit that target.
        Input.mousePosition = UICamera.WorldToScreenPoint(target.transform.position);
        // Press and release fall on separate steps, so one frame reads the button going down and
        // the next reads it coming up.
        Input.mouseButtonHeld = true;
        Host.Step(FrameSeconds);
        Input.mouseButtonHeld = false;
        Host.Step(FrameSeconds);
    }

    public static void Show()
    {
        // PlayerPrefs.GetInt gives 0 for a key never set, so a fresh scene shows zeros for the
        // four counts.
        Console.WriteLine("layer=" + GameEngine.CurrentLayer + " Mode=" + PlayerPrefs.GetString("Mode") + " LevelsNo=" + ButtonScript.instance.LevelsNo
            + string.Concat(new[] { "Coins", "Best", "HelpLevels", "LevelNumbers" }.Select(key => " " + key + "=" + PlayerPrefs.GetInt(key))));
        // Only active objects are listed, so the texts and sounds of hidden screens stay out of
        // the output.
        List<GameObject> active = Host.Objects.Where(o => o.activeInHierarchy).ToList();
        Console.WriteLine("text: " + string.Join(", ", active.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.name + "=" + t.text)));
        Console.WriteLine("playing: " + string.Join(", ", active.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying)
            .Select(a => a.name + "=" + a.clip.name + (a.mute ? " (muted)" : string.Empty))));
    }

    static GameObject Make(string name, GameObject parent, float x, float y, bool collider = true)
    {
        // A collider makes the object tappable: a cube primitive carries a BoxCollider, while
        // collider false gives an empty object for containers, texts and cameras.
        GameObject made = collider ? GameObject.CreatePrimitive(PrimitiveType.Cube) : new GameObject();
        made.name = name;
        // The parent is set before the position, so x and y are relative to the parent; a level
        // tile at y 7 sits at y 7 within its screen.
        if (parent != null) made.transform.parent = parent.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static TextMesh Text(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        TextMesh textMesh = Make(name, parent, x, y, false).AddComponent<TextMesh>();
        textMesh.text = text;
        return textMesh;
    }

    static AudioClip Clip(string name)
    {
        // A clip with only a name, which is what Show and the music example print.
        return new AudioClip { name = name };
    }

    static Button MakeButton(string name, GameObject parent, float x, float y, string function)
    {
        Button button = Make(name, parent, x, y).AddComponent<Button>();
        button.Layer = new List<string> { "MainMenuScreen" };
        // The event posts the named function and asks for a sound; its SFXClipNo stays 0, which in
        // BuildScene's SFXClips is ButtonClick.
        button.ClickEvent.Add(new ButtonEvent { Function = function, IsSound = true });
        return button;
    }

    // Builds the scene of the game on a new stand-in engine; the first step then runs Awake and
    // Start.
    public static ButtonScript BuildScene()
    {
        Host.Reset();
        // Clears the ButtonScript left from an earlier scene, since instance is static.
        ButtonScript.instance = null;
        Application.loadedLevelName = "MainMenu";

        GameObject cameraObject = Make("UICamera", null, 0, 0, false);
        cameraObject.tag = "GUICamera";
        // At z -10 the camera stands in front of the screens at z 0, and an orthographic size of
        // 10 shows 10 units above and below its centre, so layouts use y from about -9 to 9.
        cameraObject.transform.localPosition = new Vector3(0, 0, -10);
        UICamera = cameraObject.AddComponent<Camera>();
        UICamera.orthographicSize = 10;

        GameObject soundObject = Make("SoundController", null, 0, 0, false);
        // This AudioSource, on the controller's own object, is the one _SFXController.Awake caches
        // and PlaySound plays through.
        soundObject.AddComponent<AudioSource>();
        SoundController sound = soundObject.AddComponent<SoundController>();
        sound.ButtonClick = Clip("ButtonClick");
        sound.Swoop = Clip("Swoop");
        sound.GameOver = Clip("GameOver");
        // Indices here are the clip numbers of AudioPlaySFX: 0 ButtonClick, 1 Swoop, 2 GameOver.
        // Awake copies the array into a static field, so it has to be set before the first step.
        sound.SFXClips = new[] { sound.ButtonClick, sound.Swoop, sound.GameOver };
        // Music plays on a child's own AudioSource, apart from the effects source, so muting one
        // leaves the other.
        sound.BGSound = Make("BGSound", soundObject, 0, 0, false).AddComponent<AudioSource>();
        sound.BGSound.clip = Clip("GameMusic");

        GameObject game = Make("ButtonScript", null, 0, 0, false);
        ButtonScript script = game.AddComponent<ButtonScript>();
        game.AddComponent<StoreScript>();
        script.SoundControllerIn = sound;
        script.UICamera = UICamera;

        script.MainScreen = Make("MainScreen", null, 0, 0, false);
        script.LevelSelectionScreen = Make("LevelSelectionScreen", null, 0, 0, false);
        script.GamePlayScreen = Make("GamePlayScreen", null, 0, 0, false);
        script.StoreScreen = Make("StoreScreen", null, 0, 0, false);
        script.SettingScreen = Make("SettingScreen", null, 0, 0, false);
        script.TimeUpScreen = Make("TimeUpScreen", null, 0, 0, false);
        // The one screen made with a collider, since GamePlayScripts leaves the congratulation
        // layer when a tap's ray hits it. It starts at y 50 out of view, at z -1 in front of the
        // rest, and 10 by 18 units so it covers most of the 20-unit view once moved in.
        script.CongratulationScreen = Make("CongratulationScreen", null, 0, 50);
        script.CongratulationScreen.transform.localPosition = new Vector3(0, 50, -1);
        script.CongratulationScreen.transform.localScale = new Vector3(10, 18, 1);
        foreach (GameObject screen in new[] { script.LevelSelectionScreen, script.GamePlayScreen, script.StoreScreen, script.SettingScreen, script.TimeUpScreen, script.CongratulationScreen })
        {
            screen.SetActive(false);
        }

        // Main menu, with the settings panel and the Buttons that post notifications.
        GameObject main = script.MainScreen;
        // Plain cubes with colliders and no Button component; Tap finds them by these names.
        Make("MM_SettingBtn", main, -3, 6);
        Make("MM_LevelsBtn", main, 0, 2);
        Make("MM_TimedBtn", main, 0, 0);
        Make("MM_StoreBtn", main, -3, -4);
        Make("MM_ShareBtn", main, 0, -4);
        Make("MM_GameCenterBtn", main, 3, -4);
        MakeButton("GameCenterButton", main, -3, -7, "GameCenterButton");
        MakeButton("WatchVideoButton", main, 3, -7, "WatchVideoButton");
        script.settingButton = MakeButton("settingButton", main, 3, 6, "SettingButton").gameObject;
        script.settingButtonBg = Make("settingButtonBg", main, 3, 6, false);
        script.settingButtonBg.AddComponent<exSpriteBorder>().width = 100;
        script.settingButtonSound = Text("settingButtonSound", script.settingButtonBg, "Sound", 0, -1.5f).gameObject;
        script.settingButtonAd = Text("settingButtonAd", script.settingButtonBg, "No Ads", 0, -3).gameObject;
        script.settingButtonRestore = Text("settingButtonRestore", script.settingButtonBg, "Restore", 0, -4.5f).gameObject;
        foreach (GameObject item in new[] { script.settingButtonSound, script.settingButtonAd, script.settingButtonRestore }) item.SetActive(false);
        GamePlayScripts play = Make("GamePlayScripts", null, 0, 0, false).AddComponent<GamePlayScripts>();
        play.Help_ForTimerObj = Text("Help_ForTimerObj", main, "Finish the help levels to open the timed mode", 0, -1).gameObject;
        play.Help_ForTimerObj.SetActive(false);

        // Level selection: tiles tagged LevelSelection, child 0 their text and child 1 their lock.
        GameObject levels = script.LevelSelectionScreen;
        Make("LS_Home", levels, -4, 9);
        script.LS_PointsText = Text("LS_PointsText", levels, "0", 3, 9);
        for (int i = 1; i <= 60; i++)
        {
            // Six tiles to a row, 1.8 apart and centred on x, rows 1.6 apart from y 7: level 1 is
            // at (-4.5, 7), level 7 at (-4.5, 5.4) and level 60 at (4.5, -7.4).
            GameObject tile = Make("Level_" + i, levels, ((i - 1) % 6 - 2.5f) * 1.8f, 7 - (i - 1) / 6 * 1.6f);
            tile.tag = "LevelSelection";
            tile.transform.localScale = new Vector3(1.4f, 1.4f, 1);
            // The text is made before the lock, which makes it child 0 and the lock child 1; both
            // lists run from level 1 at index 0 to level 60 at index 59.
            script.levelTextes.Add(Text("Level_" + i + "_Text", tile, i.ToString()).gameObject);
            script.LevelLockIcons.Add(Text("Level_" + i + "_Lock", tile, "locked").gameObject);
        }

        // Game screen with the skip pop-up.
        GameObject gamePlay = script.GamePlayScreen;
        Make("Gp_Home", gamePlay, -4, 9);
        Make("Gp_Refresh", gamePlay, -2, 9);
        Make("Gp_SkipLevel", gamePlay, 0, 9);
        script.Gp_LevelNoText = Text("Gp_LevelNoText", gamePlay, string.Empty, 3, 9);
        script.Gp_TimedText = Text("Gp_TimedText", gamePlay, string.Empty, 2, 8);
        script.Gp_ScoreText = Text("Gp_ScoreText", gamePlay, "0", 4, 8);
        script.Gp_PointsText = Text("Gp_PointsText", gamePlay, "0", 4, 9);
        script.GP_MidObjs = Make("GP_MidObjs", gamePlay, 0, 7, false);
        script.SkipLevelPopUp = Make("SkipLevelPopUp", gamePlay, 0, -8, false);
        Make("SL_YesBtn", script.SkipLevelPopUp, -2, 0);
        Make("SL_NoBtn", script.SkipLevelPopUp, 2, 0);
        script.SL_Text = Text("SL_Text", script.SkipLevelPopUp, "Skip this level for 200 coins?", 0, 1);
        script.SL_Text02 = Text("SL_Text02", script.SkipLevelPopUp, "200 coins are needed. Open the store?", 0, 1);
        script.SL_Text.gameObject.SetActive(false);
        script.SL_Text02.gameObject.SetActive(false);
        // Zero scale on x and y hides the pop-up and its buttons until it is grown.
        script.SkipLevelPopUp.transform.localScale = new Vector3(0, 0, 1);

        GameObject store = script.StoreScreen;
        Make("SS_HomeBtn", store, -4, 9);
        // Packs 1 to 5 in order, which StoreScript's CoinPurchase turns into 200, 500, 1200, 2500
        // and 6000 coins; they stand at y 5, 3, 1, -1 and -3.
        string[] packs = { "SS_0.99Btn", "SS_1.99Btn", "SS_2.99Btn", "SS_4.99Btn", "SS_9.99Btn" };
        for (int i = 0; i < packs.Length; i++) Make(packs[i], store, 0, 5 - i * 2);
        script.SS_PointsText = Text("SS_PointsText", store, "0", 3, 9);

        GameObject settings = script.SettingScreen;
        Make("OP_HomeBtn", settings, -4, 9);
        Make("OP_SFXBtn", settings, -2, 3);
        Make("OP_MusicsBtn", settings, 2, 3);
        Make("OP_NoAdsBtn", settings, -2, -1);
        Make("OP_RestoreBtn", settings, 2, -1);
        script.OP_SfxIcon = Make("OP_SfxIcon", settings, -2, 5, false);
        script.OP_MusicIcon = Make("OP_MusicIcon", settings, 2, 5, false);
        script.OP_SfxIcon.AddComponent<Renderer>();
        script.OP_MusicIcon.AddComponent<Renderer>();
        script.OP_PointsText = Text("OP_PointsText", settings, "0", 3, 9);
        script.SFXOnTexture = new Texture { name = "SFXOn" };
        script.SFXOffTexture = new Texture { name = "SFXOff" };
        script.MusicOnTexture = new Texture { name = "MusicOn" };
        script.MusicOffTexture = new Texture { name = "MusicOff" };

        GameObject timeUp = script.TimeUpScreen;
        Make("TU_Home", timeUp, 0, -4);
        script.TU_ScoreText = Text("TU_ScoreText", timeUp, string.Empty, 0, 2);
        script.TU_BestScoreText = Text("TU_BestScoreText", timeUp, string.Empty, 0, 0);
        script.TU_PointsText = Text("TU_PointsText", timeUp, "0", 3, 9);
        script.CS_LevelsText = Text("CS_LevelsText", script.CongratulationScreen, string.Empty);

        script.scoreText = new[] { script.Gp_ScoreText };
        script.bestScoreText = new[] { script.TU_BestScoreText };
        script.coinsDispText = new[] { script.LS_PointsText, script.Gp_PointsText, script.TU_PointsText, script.OP_PointsText, script.SS_PointsText };

        script.WhitePatch = Make("WhitePatch", null, 0, 0, false).AddComponent<Renderer>();
        script.WhitePatch.material.color = new Color(1, 1, 1, 0);
        script.AlphaImage = Make("AlphaImage", null, 0, 0, false).AddComponent<Renderer>();
        // Six colours from (0.2, 0.5, 0.8) at i 0 to (0.7, 0.5, 0.3) at i 5, red rising and blue
        // falling by 0.1 a step.
        for (int i = 0; i < 6; i++) script.BgColors.Add(new Color(0.2f + i * 0.1f, 0.5f, 0.8f - i * 0.1f));

        // Background boxes and, for each screen, the places they drift to.
        script.BGBoxes = Make("BGBoxes", null, 0, 0, false);
        // One list of drift targets for each screen, in this order, each filled with one target
        // per box.
        List<Transform>[] targets = { script.MainMBoxesTrans, script.LevelSBoxesTrans, script.GamePBoxesTrans, script.SettingSBoxesTrans, script.StoreSBoxesTrans, script.TimeUpTrans };
        for (int i = 0; i < 6; i++)
        {
            GameObject box = Make("BGBox_" + i, script.BGBoxes, -4 + i * 1.6f, -9, false);
            box.AddComponent<Renderer>();
            box.AddComponent<BoxesMoveScripts>();
            script.BGBoxesTrans.Add(box.transform);
            for (int list = 0; list < targets.Length; list++)
            {
                // A box's target keeps the box's x and sits at y -6 + 3 × list + i % 2: for list 2
                // and box 3 that is y 1, while every box starts at y -9.
                targets[list].Add(Make("BoxTarget_" + list + "_" + i, null, -4 + i * 1.6f, -6 + list * 3 + i % 2, false).transform);
            }
        }
        GameObject followCamera = Make("BGCamera", null, 0, 0, false);
        followCamera.transform.localPosition = new Vector3(0, 0, -10);
        followCamera.AddComponent<Camera>();
        followCamera.AddComponent<FollowTarget>().target = script.BGBoxesTrans[0];
        return script;
    }
}
