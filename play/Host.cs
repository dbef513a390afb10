using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: boots the first scene, steps the frame loop and builds each scene the
/// game loads by name (Scenes.cs). Its helpers play the player's part: keys, clicks, frames.
/// </summary>
public static partial class Host
{
    /// <summary>Starts a fresh player on the data folder (its saves and preferences) and runs until the title is up.</summary>
    public static void Boot(string dataFolder = null)
    {
        Engine.Reset();     // the last player ends in its own folder
        Application.dataPath = Path.GetFullPath(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
        Engine.Reset();     // the new one reads this folder's preferences
        RegisterScenes();
        SceneManager.LoadScene("Boot");
        Engine.StepUntil(() => Started<Main_BRAROTO>(), 600);
    }

    static bool Started<T>() where T : MonoBehaviour => UnityEngine.Object.FindObjectOfType<T>() is MonoBehaviour m && m != null && Engine.HasStarted(m);

    // ------------------------------------------------------------------ time
    public static void Frames(int n = 1) => Engine.Step(n);
    public static void Seconds(float s) => Engine.Run(s);
    public static bool Until(Func<bool> condition, int maxFrames = 3000) => Engine.StepUntil(condition, maxFrames);
    public static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>Goes to a stage on a difficulty, as the stage map does, and waits for it to start.</summary>
    public static bool Enter(string scene, gameMode mode)
    {
        GameManager.Instance.selectGameMode = mode;
        GameManager.Instance.GoLevel(scene);
        return WaitScene(scene);
    }
    /// <summary>Waits for the named scene to be loaded and started.</summary>
    public static bool WaitScene(string name, int maxFrames = 600) => Until(() => Scene == name, maxFrames) && Until(() => true, 2);

    // ------------------------------------------------------------------ keys
    public static void Hold(KeyCode k) => Input.SetKey(k, true);
    public static void Release(KeyCode k) => Input.SetKey(k, false);
    /// <summary>Presses a key for some frames, then releases it for one.</summary>
    public static void Tap(KeyCode k, int frames = 1) { Hold(k); Frames(frames); Release(k); Frames(1); }
    public static void ClickMouse() { Input.SetMouseButton(0, true); Frames(1); Input.SetMouseButton(0, false); Frames(1); }
    public static KType Keys => GameManager.Instance.myKeymap;

    // ------------------------------------------------------------------ objects
    /// <summary>A live object by path ("TopCanvas/PauseMenu") or name; null when there is none.</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var all = AllLive().ToList();
        foreach (var go in all.Where(g => g.name == parts[0]))
        {
            var t = go.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
                t = t.Cast<Transform>().FirstOrDefault(c => c.name == parts[i]);
            if (t != null) return t.gameObject;
        }
        return null;
    }
    public static IEnumerable<GameObject> AllLive() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
    public static T Get<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>A player's click on a UI object: pointer enter, down, up, click (the button's event), exit.</summary>
    public static void Click(GameObject go)
    {
        if (go == null) throw new ArgumentException("nothing to click");
        var data = new PointerEventData { pointerId = -1 };
        Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        foreach (var b in go.GetComponents<Button>()) b.Press();
        foreach (var t in go.GetComponents<Toggle>()) if (t.isActiveAndEnabled && t.interactable) t.isOn = !t.isOn;
        Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        Frames(1);
    }
    public static void Click(string path) => Click(Find(path) ?? throw new ArgumentException("no object " + path));
    static void Send<T>(GameObject go, Action<T> act)
    {
        foreach (var c in go.GetComponents<T>())
            if (!(c is Behaviour b) || b.isActiveAndEnabled) act(c);
    }

    /// <summary>The texts on screen: every active text's content.</summary>
    public static IEnumerable<string> Texts() =>
        AllLive().SelectMany(g => g.GetComponents<Component>())
            .Select(c => c is TMP_Text t && t.isActiveAndEnabled ? t.text : c is Text x && x.isActiveAndEnabled ? x.text : null)
            .Where(s => !string.IsNullOrWhiteSpace(s));
    public static bool Shows(string text) => Texts().Any(t => t.Contains(text));

    /// <summary>The music playing now (null when none).</summary>
    public static string LastBGM => AudioManager.Instance.bgmSource.isPlaying ? AudioManager.Instance.bgmSource.clip.name : null;
}
