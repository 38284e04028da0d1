/*
 * Tests the menu scripts on the test host: the loading bar that leads to Main, the folding button
 * menu and the scene loader, the looping decorative animations, and the sound and music switches
 * with the AudioManager they control. A scene is faked by setting Engine.OnSceneLoad, which builds
 * that scene's objects when SceneManager.LoadScene runs, and the test keeps the new components in
 * locals captured by the lambda. Audio checks use Played, Engine.Logs and the Source helper at the
 * end of the class.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Host
{
    [Fact]
    public void StartFillsTheLoadingBarThenShowsMain()
    {
        Slider slider = null;
        Engine.OnSceneLoad = name =>
        {
            // Only the Loading scene is built here, so the later switch to Main loads an empty
            // scene.
            if (name != "Loading") return;
            var root = Root();
            slider = Add<Slider>(Make("slider", root));
            Add<LoadingControl>(slider.gameObject);
            root.SetActive(true);
        };
        SceneManager.LoadScene("Loading");
        // At 1.5 s the bar is part full and Loading is still active; by 3.1 s the bar is full and
        // Main has replaced it.
        Engine.Run(1.5f);
        Assert.InRange(slider.value, 0.1f, 0.9f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Engine.Run(1.6f);
        Assert.Equal(1f, slider.value);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void MenuButtonsFoldAndComeBackAndLoadScenes()
    {
        var root = Root();
        var menu = Add<ShowBtns>(Make("menu", root));
        // The three buttons sit at their own offsets from the menu centre, and the fold moves them
        // to zero.
        var buttons = new[] { Make("play", menu.gameObject, 100, 0), Make("wing", menu.gameObject, 0, 100), Make("hotdog", menu.gameObject, -100, 0) };
        foreach (var b in buttons) Add<Image>(b);
        var loader = Add<LoadScene>(Make("loader", root));
        root.SetActive(true);

        // Buttons cannot be tapped while they move: raycastTarget is off at 0.1 s and on again
        // once they all reach the centre by 0.4 s.
        Engine.Run(0.1f);
        Assert.False(buttons[0].GetComponent<Image>().raycastTarget);
        Engine.Run(0.3f);
        Assert.All(buttons, b => Assert.Equal(Vector3.zero, b.transform.localPosition));
        Assert.True(buttons[0].GetComponent<Image>().raycastTarget);

        // A click unfolds the buttons back to their offsets, so wing returns to (0, 100, 0), again
        // blocking taps while it moves.
        menu.OnBtnClick();
        Assert.False(buttons[1].GetComponent<Image>().raycastTarget);
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(0, 100, 0), buttons[1].transform.localPosition);
        Assert.True(buttons[1].GetComponent<Image>().raycastTarget);

        int loads = 0;
        // From here the count covers exactly two loads, one from LoadSceneByName and one from
        // ReloadScene.
        Engine.OnSceneLoad = name => loads++;
        loader.LoadSceneByName("Wing_1");
        Engine.Frame();
        Assert.Equal("Wing_1", SceneManager.GetActiveScene().name);
        loader.ReloadScene();
        Engine.Frame();
        Assert.Equal(2, loads);
        // Unity's == reports a destroyed object as null, so this shows the first scene's menu was
        // destroyed by the loads.
        Assert.True(menu == null);
        NoErrors();
    }

    [Fact]
    public void LoopAnimationsMoveScaleFadeTurnAndSwapSprites()
    {
        var root = Root();
        var house = Add<HouseAnimation>(Make("house", root), "startWaitTime", 0.5f, "loopWaitTime", 1f);
        var smoke = Make("smoke", root, 0, 50);
        Add<Image>(smoke);
        // The smoke starts at y 50 with no start wait and should rise and fade in within the 100
        // distance and 3 s loop.
        Add<SmokeControl>(smoke, "startWaitTime", 0f, "smokeMoveDistance", 100f, "loopWaitTime", 3f);
        var finger = Add<FingerControl>(Make("finger", root));
        var dialog = Add<DialogAnimation>(Make("dialog", root));
        var rat = Add<RatRotate>(Make("rat", root));
        Sprite a = Load("Sprite/egg_1"), b = Load("Sprite/egg_2");
        var blink = Make("blink", root);
        Add<Image>(blink).sprite = a;
        Add<ChangeImage>(blink, "swapSprite", b, "oldSprite", a, "waitTime", 0f);
        // The line, 40 high, is expected to start at y 20, which is half its height, and to settle
        // at zero with full scale by 2.05 s.
        var line = Add<LineAnimation>(Make("line", root, 0, 0, 10, 40));
        root.SetActive(true);

        // These start states are set when the root activates: the finger at 0.6, the dialog at
        // zero, and both are at 1 by 0.55 s.
        Assert.Equal(new Vector3(0.6f, 0.6f, 1), finger.transform.localScale);
        Assert.Equal(Vector3.zero, dialog.transform.localScale);
        Assert.Equal(new Vector3(0, 20, 0), line.transform.localPosition);
        Engine.Run(0.55f);
        Assert.Equal(Vector3.one, finger.transform.localScale);
        Assert.Equal(Vector3.one, dialog.transform.localScale);
        Assert.True(house.transform.localScale.x < 1);
        Assert.True(rat.transform.localRotation.z != 0);
        // With no wait between swaps, either sprite may be showing at this moment.
        Assert.Contains(blink.GetComponent<Image>().sprite, new[] { a, b });
        Engine.Run(1.5f);
        Assert.Equal(Vector3.zero, line.transform.localPosition);
        Assert.Equal(Vector3.one, line.transform.localScale);
        Assert.True(smoke.GetComponent<Image>().color.a > 0.5f);
        Assert.True(smoke.transform.localPosition.y > 50);
        NoErrors();
    }

    [Fact]
    public void SoundAndMusicSettingsAreSavedAndFollowed()
    {
        Sprite on = Load("Sprite/egg_1"), off = Load("Sprite/egg_2");
        KeyControl sound = null, music = null;
        PlayBgm bgm = null;
        PlayClip clips = null;
        Engine.OnSceneLoad = name =>
        {
            var root = Root();
            // The sound switch stores its state under shortClipKey and shows on or off sprites;
            // the music switch uses bgmKey and has no sprites.
            sound = Add<KeyControl>(Make("sound", root), "controlKeyName", "shortClipKey", "cd", 0.5f, "swapSprite", off, "oldSprite", on);
            Add<Image>(sound.gameObject);
            music = Add<KeyControl>(Make("music", root), "controlKeyName", "bgmKey", "cd", 0.5f);
            bgm = Add<PlayBgm>(music.gameObject, "bgmClip", "bgm");
            clips = Add<PlayClip>(Make("clips", root));
            root.SetActive(true);
        };
        SceneManager.LoadScene("Main");
        Engine.Run(0.04f);
        Assert.True(Played("bgm"));
        Assert.Equal(on, sound.GetComponent<Image>().sprite);

        // The second click falls inside the 0.5 s cooldown, so one switch-off is saved as 0 and
        // short clips stay silent; the click after 0.6 s sets the key back to 1.
        sound.OnBtnClick();
        sound.OnBtnClick();
        Assert.Equal(0, PlayerPrefs.GetInt("shortClipKey"));
        Assert.Equal(off, sound.GetComponent<Image>().sprite);
        clips.PlayShortClip("di");
        Assert.False(Played("di"));
        Engine.Run(0.6f);
        sound.OnBtnClick();
        Assert.Equal(1, PlayerPrefs.GetInt("shortClipKey"));
        clips.PlayShortClip("di");
        Assert.True(Played("di"));

        clips.PlayLongClipLoop("frying");
        Assert.True(Source("frying").isPlaying && Source("frying").loop);
        clips.PauseAllLongClip();
        Assert.False(Source("frying").isPlaying);
        clips.PlayLongClipDontLoop("wash");
        clips.StopLongClip("wash");
        Assert.False(Source("wash").isPlaying);

        // With music saved as 0, calling Bgm again leaves the bgm source stopped.
        music.OnBtnClick();
        bgm.Bgm();
        Assert.Equal(0, PlayerPrefs.GetInt("bgmKey"));
        Assert.False(Source("bgm").isPlaying);
        NoErrors();
    }

    [Fact]
    public void LongClipsAndMusicFollowTheirRules()
    {
        PlayerPrefs.SetInt("bgmKey", 1);
        var root = Root();
        var bgm = Add<PlayBgm>(Make("music", root), "bgmClip", "bgm");
        root.SetActive(true);
        // With bgmKey already 1 before the scene starts, PlayBgm starts nothing on the first
        // frame.
        Engine.Frame();
        Assert.False(Played("bgm"));

        var audio = AudioManager.instance;
        audio.PlayLongClip("spoon_mix", true);
        // Asking twice for the same long clip logs only one start.
        audio.PlayLongClip("spoon_mix", true);
        Assert.Single(Engine.Logs, l => l.StartsWith("audio: plays spoon_mix"));
        audio.PlayBGM("bgm");
        // Playing a new BGM replaces the old one, so no source still holds the bgm clip.
        audio.PlayBGM("end");
        Assert.Null(Source("bgm"));
        Assert.True(Source("end").isPlaying && Source("end").loop);
        // Turning soundOn off stops a long clip that is playing and also keeps a new request
        // silent.
        audio.soundOn = false;
        Assert.False(Source("spoon_mix").isPlaying);
        audio.PlayLongClip("spoon_mix", true);
        Assert.False(Source("spoon_mix").isPlaying);
        NoErrors();
    }

    /// <summary>
    /// Returns the first AudioManager child source that holds a clip of this name, or null if there
    /// is none, which the Assert.Null above relies on.
    /// </summary>
    static AudioSource Source(string clip) =>
        System.Array.Find(AudioManager.instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == clip);
}
