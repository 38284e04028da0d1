/*
 * Runs the game's scripts outside the editor. BuildScene is hooked to Engine.OnSceneLoad, so each
 * load builds that scene's objects. Main then loads Loading and calls Engine.Run(0.5f) until the
 * active scene is no longer Loading. It taps the Main scene's menu and music buttons and prints
 * the loading bar, logs, button positions, bgmKey and any logged errors. BuildScene stores the
 * menu, music and bgm components in static fields, so Main can use them only after the Main scene
 * has been built.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part, as Unity plays it: loads the first scene, builds the few objects each scene's scripts look up,
// runs frames, and taps the menu button and the music button. Prints what happened.
static class Program
{
    static ShowBtns menu;
    static KeyControl music;
    static PlayBgm bgm;

    static void Main()
    {
        Engine.OnSceneLoad = BuildScene;
        SceneManager.LoadScene("Loading");
        // LoadScene only records the scene to load, so the loading bar exists, and can be found,
        // only after this frame has run.
        Engine.Frame();
        Slider bar = GameObject.Find("loading bar").GetComponent<Slider>();
        while (SceneManager.GetActiveScene().name == "Loading")
        {
            Engine.Run(0.5f);
            Console.WriteLine($"loading bar: {bar.value:F2}");
        }
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
        Engine.Run(0.5f);
        PrintLogs();
        Report("menu folded", menu);

        menu.OnBtnClick();
        Engine.Run(0.5f);
        Report("menu button tapped", menu);

        music.OnBtnClick();
        bgm.Bgm();
        Console.WriteLine("music button tapped: bgmKey = " + PlayerPrefs.GetInt("bgmKey"));
        music.OnBtnClick();
        Console.WriteLine("tapped again inside its cool-down: bgmKey = " + PlayerPrefs.GetInt("bgmKey"));
        // One second runs here, longer than the 0.5 given to cd, so the next tap falls outside the
        // cool-down.
        Engine.Run(1);
        music.OnBtnClick();
        bgm.Bgm();
        Console.WriteLine("tapped after its cool-down: bgmKey = " + PlayerPrefs.GetInt("bgmKey"));
        PrintLogs();
        Console.WriteLine(Engine.Errors.Count == 0 ? "no error logged" : string.Join("\n", Engine.Errors));
    }

    static void BuildScene(string name)
    {
        Console.WriteLine("scene loads: " + name);
        var root = new GameObject(name);
        // AddComponent wakes a script only on an active object. Keeping root inactive until the
        // end lets every field be filled while no script has woken yet.
        root.SetActive(false);
        if (name == "Loading")
        {
            GameObject bar = Make("loading bar", root);
            bar.AddComponent<Slider>();
            bar.AddComponent<LoadingControl>();
        }
        else if (name == "Main")
        {
            menu = Make("menu", root).AddComponent<ShowBtns>();
            // Wing goes left of the menu's centre, Hotdog right and Fries above, each 150 units
            // out.
            foreach (var (button, x, y) in new[] { ("Wing", -150f, 0f), ("Hotdog", 150f, 0f), ("Fries", 0f, 150f) })
            {
                GameObject b = Make(button, menu.gameObject);
                b.transform.localPosition = new Vector3(x, y, 0);
                b.AddComponent<Image>();
            }
            KeyControl sound = Make("sound", root).AddComponent<KeyControl>();
            Fill(sound, "controlKeyName", "shortClipKey");
            music = Make("music", root).AddComponent<KeyControl>();
            Fill(music, "controlKeyName", "bgmKey");
            Fill(music, "cd", 0.5f);
            bgm = music.gameObject.AddComponent<PlayBgm>();
            bgm.bgmClip = "bgm";
        }
        root.SetActive(true);
    }

    static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static int printed;
    static void PrintLogs()
    {
        // printed keeps its place between calls, so each call prints only the log lines added
        // since the last one.
        for (; printed < Engine.Logs.Count; printed++) Console.WriteLine("  " + Engine.Logs[printed]);
    }

    static void Fill(Component c, string field, object value) => Engine.Fill(c, field, value);

    static void Report(string what, ShowBtns buttons)
    {
        Console.Write(what + ":");
        for (int i = 0; i < buttons.transform.childCount; i++)
            Console.Write($" {buttons.transform.GetChild(i).name} at {buttons.transform.GetChild(i).localPosition}");
        Console.WriteLine();
    }
}
