/*
 * Each test starts from a reset scene and builds three objects. The first is a GUI camera at z -10
 * with the default orthographic size 5. The second is a unit cube at the origin carrying a Button
 * named Ok, whose five event lists each name one observer method. The third is an observer
 * registered with the notification centre under those same five names. Tests drive input by
 * setting the mouse or touch state and stepping the host one 0.1 s frame at a time. They then
 * check the words the observer recorded, the material colour, the time scale or the music clip
 * chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

// The engine library: Button through GameEngine's rect, IxlaVelInput and NotificationCentre, and
// the background music as the library's caller derives it.
public class EngineTests : IDisposable
{
    public class Observer : MonoBehaviour
    {
        /// <summary>
        /// Static, so it outlives each observer instance; the constructor clears it so each test
        /// reads only its own events, in the order they were heard.
        /// </summary>
        public static readonly List<string> Heard = new List<string>();
        void Down(ButtonEventArgs args) { Heard.Add("Down"); }
        void Click(ButtonEventArgs args) { Heard.Add("Click by " + args.Container.name); }
        void Double(ButtonEventArgs args) { Heard.Add("Double"); }
        void Cancel(ButtonEventArgs args) { Heard.Add("Cancel"); }
        void Disabled(ButtonEventArgs args) { Heard.Add("Disabled"); }
    }

    public class Music : _BGSoundController { }

    readonly Camera camera;
    readonly Button button;

    /// <summary>
    /// xUnit builds a new instance for each test, so Host.Reset here removes the previous test's
    /// objects, coroutines, input and preferences first.
    /// </summary>
    public EngineTests()
    {
        Host.Reset();
        Observer.Heard.Clear();
        GameEngine.CurrentLayer = "Base";
        GameObject cameraObject = new GameObject("Camera") { tag = "GUICamera" };
        // With 720 by 1280 pixels and orthographic size 5, the view is 5.625 by 10 world units,
        // which is 128 pixels per unit both ways.
        cameraObject.transform.localPosition = new Vector3(0, 0, -10);
        camera = cameraObject.AddComponent<Camera>();
        button = GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<Button>();
        // Component.name sets the game object's name, which the observer's Click records.
        button.name = "Ok";
        Observer observer = new GameObject("Observer").AddComponent<Observer>();
        foreach (string name in new[] { "Down", "Click", "Double", "Cancel", "Disabled" })
        {
            SingletonAuto<NotificationCentre>.Me.AddObserver(observer, name);
        }
        button.DownEvent.Add(new ButtonEvent { Function = "Down" });
        button.ClickEvent.Add(new ButtonEvent { Function = "Click" });
        button.DoubleClick.Add(new ButtonEvent { Function = "Double" });
        button.ClickCancelEvent.Add(new ButtonEvent { Function = "Cancel" });
        button.DisableClick.Add(new ButtonEvent { Function = "Disabled" });
        // Awake and Start of the camera, button and observer run on this step, after all fields
        // above are set and before any test drives input.
        Host.Step(0.1f);
    }

    public void Dispose()
    {
        Time.timeScale = 1;
        _BGSoundController.IsMute = false;
    }

    /// <summary>
    /// Moves the pointer to world (x, 0) and steps one frame; the host turns a change in the held
    /// state into a press or release on that frame. For example, x 0 gives screen (360, 640), and x
    /// 3 gives screen x (3 / 5.625 + 0.5) * 720 = 744.
    /// </summary>
    void Mouse(float x, bool held)
    {
        Input.mousePosition = camera.WorldToScreenPoint(new Vector3(x, 0, 0));
        Input.mouseButtonHeld = held;
        Host.Step(0.1f);
    }

    [Fact]
    public void AClickPostsDownAndClickAndASecondQuickOneIsADoubleClick()
    {
        button.IsCheckDoubleClick = true;
        Mouse(0, true);
        Mouse(0, false);
        Mouse(0, true);
        Mouse(0, false);
        // The second press comes 0.2 s after the first release, so its release is expected to post
        // Double instead of Click.
        Assert.Equal(new[] { "Down", "Click by Ok", "Down", "Double" }, Observer.Heard);
    }

    [Fact]
    public void ATouchIsFlippedToMeasureFromTheTopAndClicks()
    {
        // Screen y is (0.4 / 10 + 0.5) * 1280 = 691.2; measured from the top it is 588.8, which is
        // world y -0.4, still on the cube.
        Vector2 point = camera.WorldToScreenPoint(new Vector3(0, 0.4f, 0));
        Input.touches = new[] { new Touch { fingerId = 3, position = point, phase = TouchPhase.Began } };
        Host.Step(0.1f);
        Input.touches = new[] { new Touch { fingerId = 3, position = point, phase = TouchPhase.Ended } };
        Host.Step(0.1f);
        Assert.Equal(new[] { "Down", "Click by Ok" }, Observer.Heard);
    }

    [Fact]
    public void WithTheDragCheckATapClicksADragDoesNotAndAReleaseOutsideCancels()
    {
        button.IsClickOnDragSlide = false;
        Vector2 point = camera.WorldToScreenPoint(Vector3.zero);
        Input.touches = new[] { new Touch { fingerId = 3, position = point, phase = TouchPhase.Began } };
        Host.Step(0.1f);
        Input.touches = new[] { new Touch { fingerId = 3, position = point, phase = TouchPhase.Ended } };
        Host.Step(0.1f);
        // Emptied so that the following frames carry only mouse input.
        Input.touches = new Touch[0];
        Mouse(0, true);
        // Release 0.4 units (51.2 pixels) from the press, still on the cube: with the drag check
        // on, no Click and no Cancel are expected.
        Mouse(0.4f, false);
        Mouse(0, true);
        // Screen x 744 lies off the cube and off the screen, so this release is expected to post
        // Cancel.
        Mouse(3, false);
        Assert.Equal(new[] { "Down", "Click by Ok", "Down", "Down", "Cancel" }, Observer.Heard);
    }

    [Fact]
    public void ADisabledButtonPostsOnlyTheDisabledClickAndShowsItsLooks()
    {
        // Renderer.material is created once and then cached, so this reference sees every later
        // colour change.
        Material material = button.GetComponent<Renderer>().material;
        button.ClickEffect = new ButtonEffects { IsEffect = true, Color = new Color(1, 0, 0) };
        button.SelectedEffect = new ButtonEffects { IsEffect = true, Color = new Color(0, 1, 0) };
        button.DisableEffect.IsEffect = true;
        Mouse(0, true);
        Assert.Equal(new Color(1, 0, 0), material.color);
        Mouse(0, false);
        button.SetSelcted(true);
        Assert.Equal(new Color(0, 1, 0), material.color);
        button.SetDisable(true);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), material.color);
        // Cleared so that only the events heard after disabling are compared.
        Observer.Heard.Clear();
        Mouse(0, true);
        Mouse(0, false);
        Assert.Equal(new[] { "Disabled" }, Observer.Heard);
    }

    [Fact]
    public void ANotificationPausesOrUnpausesAndARealTimeWaitRunsWhilePaused()
    {
        button.ClickEvent[0].CanPause = PauseEffect.Pause;
        Mouse(0, true);
        Mouse(0, false);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Click by Ok", Observer.Heard);
        bool realTimeDone = false, gameTimeDone = false;
        // GameEngine.Wait is expected to count unscaled time, so it ends within the six frames
        // (0.6 s) even at time scale 0. WaitForSeconds subtracts deltaTime, which is 0 while
        // paused, so it never ends.
        button.StartCoroutine(Then(GameEngine.Wait(0.5f), () => realTimeDone = true));
        button.StartCoroutine(Then(Seconds(0.5f), () => gameTimeDone = true));
        for (int i = 0; i < 6; i++) Host.Step(0.1f);
        Assert.True(realTimeDone);
        Assert.False(gameTimeDone);

        button.ClickEvent[0].CanPause = PauseEffect.Unpause;
        Mouse(0, true);
        Mouse(0, false);
        Assert.Equal(1, Time.timeScale);
    }

    static IEnumerator Seconds(float seconds) { yield return new WaitForSeconds(seconds); }

    /// <summary>
    /// Forwards each yield of the inner routine one by one, because the host only waits on a
    /// current WaitForSeconds or Coroutine. A yielded bare IEnumerator would just be passed over on
    /// the next step. done runs once the inner routine ends.
    /// </summary>
    static IEnumerator Then(IEnumerator wait, Action done)
    {
        while (wait.MoveNext()) yield return wait.Current;
        done();
    }

    [Fact]
    public void TheBoundingRectIsGrownByItsBufferPercent()
    {
        // The cube spans screen x 296 to 424 and y 576 to 704, which is 128 pixels square. The
        // expected values fit reading the Rect as 10% more on the left, 20% below, 30% on the
        // right and 40% above. That gives x 296 - 12.8, y 576 - 25.6, width 128 * 1.4 and height
        // 128 * 1.6.
        Rect rect = GameEngine.GetBoundingRect(button.GetComponent<Renderer>(), camera, new Rect(10, 20, 30, 40));
        Assert.Equal(296 - 12.8f, rect.x, 2);
        Assert.Equal(576 - 25.6f, rect.y, 2);
        Assert.Equal(128 * 1.4f, rect.width, 2);
        Assert.Equal(128 * 1.6f, rect.height, 2);
    }

    [Fact]
    public void MusicPlaysTheDefaultOnTheMainMenuAndAnyClipElsewhere()
    {
        Application.loadedLevelName = "MainMenu";
        GameObject musicObject = new GameObject("Music");
        AudioSource source = musicObject.AddComponent<AudioSource>();
        Music music = musicObject.AddComponent<Music>();
        music.BGDefault = new AudioClip { name = "Default" };
        music.BGMusics = new[] { new AudioClip { name = "First" }, new AudioClip { name = "Last" } };
        Host.Step(0.1f);
        Host.Step(0.1f);
        Assert.Equal("Default", source.clip.name);
        Assert.True(source.isPlaying);

        Application.loadedLevelName = "Game";
        HashSet<string> picked = new HashSet<string>();
        for (int seed = 0; seed < 10; seed++)
        {
            // Each seed gives its own sequence, so ten tries with two clips are expected to pick
            // both; the int Range excludes its top.
            UnityEngine.Random.InitState(seed);
            _BGSoundController.ChangeBGSound();
            Host.Step(0.1f);
            picked.Add(source.clip.name);
        }
        Assert.Equal(new HashSet<string> { "First", "Last" }, picked);
        // IsMute is static and Host.Reset does not touch it, so Dispose sets it back to false for
        // the next test.
        _BGSoundController.IsMute = true;
        Host.Step(0.1f);
        Assert.True(source.mute);
    }
}
