using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host's part of a scene, as Unity does it: builds the objects a scene's scripts look up (inactive, filled,
// then activated), moves the pointer over the EventTrigger a scene wires to a script, runs frames.
public abstract class Host
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts on a reset engine.
    /// </summary>
    protected Host() => Engine.Reset();

    protected static GameObject Root(string name = "scene")
    {
        var root = new GameObject(name);
        // Inactive, so the children and fields are filled before the scripts wake.
        root.SetActive(false);
        return root;
    }

    protected static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the top of the scene.
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    // Adds a component and fills its serialized fields, given as name, value pairs.
    protected static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        // Fields come as name, value pairs: the names must be strings and the length must be even,
        // or the indexing throws.
        for (int i = 0; i < fields.Length; i += 2) Engine.Fill(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    protected static GameObject Box(string name, GameObject parent, float x, float y, float width, float height) =>
        Add<BoxCollider2D>(Make(name, parent, x, y, width, height)).gameObject;

    protected static GameObject Off(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = Make(name, parent, x, y);
        go.SetActive(false);
        return go;
    }

    // A draggable piece: a collider, an EventTrigger, and child 0 its hint.
    protected static GameObject Piece(string name, GameObject parent, float x, float y, float width, float height)
    {
        var go = Add<EventTrigger>(Box(name, parent, x, y, width, height)).gameObject;
        // Made first, so the hint is child 0.
        Make("hint", go);
        return go;
    }

    // A kitchen's hint finger, next-scene button and success particle, hidden at first.
    protected GameObject finger, next, success;

    protected GameObject Ends(GameObject root)
    {
        (finger, next, success) = (Off("finger", root), Off("next", root), Off("success", root));
        return root;
    }

    // A kitchen's end: the success particle and clip, then the next-scene button 2 s later.
    protected void Succeeds()
    {
        Assert.True(Played("success") && success.activeSelf);
        Assert.False(next.activeSelf);
        // 2 s plus a 0.1 s margin.
        Engine.Run(2.1f);
        Assert.True(next.activeSelf);
    }

    protected static Sprite Load(string path) => Resources.Load<Sprite>(path);

    // Press on the handle (the object carrying the EventTrigger, the script's own by default).
    protected static void Press(MonoBehaviour script, GameObject handle = null)
    {
        handle = handle ?? script.gameObject;
        Engine.SetPointer(handle.transform.position, true);
        // Without an EventTrigger, only the pointer's state changes.
        if (handle.GetComponent<EventTrigger>() != null) Call(script, "OnButtonDown", "OnClick");
        Engine.Frame();
    }

    // Moves the held pointer to a world point over some frames, so that the physics sends the trigger messages.
    protected static void MoveTo(MonoBehaviour script, Vector3 to, GameObject handle = null, int frames = 10)
    {
        handle = handle ?? script.gameObject;
        // Starts where the pointer is, so Press comes first.
        Vector3 from = Input.mousePosition;
        for (int i = 1; i <= frames; i++)
        {
            // i starts at 1, so the last frame lands exactly on the target; with 10 frames the
            // steps are 0.1 to 1.0 of the way.
            Engine.SetPointer(from + (to - from) * ((float)i / frames), true);
            if (handle.GetComponent<EventTrigger>() != null) Call(script, "OnButtonStay");
            Engine.Frame();
        }
    }

    protected static void Release(MonoBehaviour script, GameObject handle = null)
    {
        handle = handle ?? script.gameObject;
        Engine.SetPointer(Input.mousePosition, false);
        if (handle.GetComponent<EventTrigger>() != null) Call(script, "OnButtonUp");
        Engine.Frame();
    }

    protected static void Drag(MonoBehaviour script, GameObject target, GameObject handle = null)
    {
        Press(script, handle);
        MoveTo(script, target.transform.position, handle);
        Release(script, handle);
    }

    // A tap on a button wired to a script's method: EventSystem's selected object is the button.
    protected static void Tap(GameObject button, MonoBehaviour script, string method, params object[] args)
    {
        // Scripts that read the selected object see the button.
        EventSystem.current.currentSelectedGameObject = button;
        // Null, not an empty array, for methods without parameters.
        script.GetType().GetMethod(method).Invoke(script, args.Length == 0 ? null : args);
    }

    static void Call(MonoBehaviour script, params string[] methods)
    {
        // Calls the first of the names the script has; if none exist, nothing is called.
        var m = methods.Select(n => script.GetType().GetMethod(n)).FirstOrDefault(x => x != null);
        m?.Invoke(script, null);
    }

    /// <summary>
    /// The clip must be followed by the end or a space, so "stove" does not match a clip named
    /// "stove_off".
    /// </summary>
    protected static bool Played(string clip) => Engine.Logs.Any(l => l == "audio: plays " + clip || l.StartsWith("audio: plays " + clip + " "));

    protected static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
}
