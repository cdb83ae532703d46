using System;
using System.Globalization;
using System.Linq;
using Rewired;
using Services;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: boots the engine with the game's scenes, then plays the player's device and screen, one
/// console command a line.
/// </summary>
public static class Host
{
    public const string Help = "commands: press|hold|release ACTION, stick X Y, mouse X Y, wait SECONDS, goto OBJECT, "
        + "select|submit|click OBJECT, slide SLIDER VALUE, anim OBJECT METHOD, show, quit";

    private static Player Device => ReInput.players.GetPlayer(0);

    /// <summary>Boots to the main menu.</summary>
    public static void Start()
    {
        Engine.Reset();
        World.Register();
        Engine.Boot(typeof(SceneLoadingService).Assembly);
        Engine.Run(0.5);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "press":
                Device.SetButton(argument, true);
                Engine.Frame();
                Device.SetButton(argument, false);
                break;
            case "hold":
            case "release":
                Device.SetButton(argument, words[0] == "hold");
                break;
            case "stick":
                Device.SetAxis("MenuHorizontal", Number(words[1]), ControllerType.Joystick);
                Device.SetAxis("MenuVertical", Number(words[2]), ControllerType.Joystick);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                Device.SetAxis("MenuHorizontal", 1f, ControllerType.Mouse);
                Engine.Frame();
                Device.SetAxis("MenuHorizontal", 0f, ControllerType.Mouse);
                break;
            case "wait":
                Engine.Run(Number(argument));
                return;
            case "show":
                Show();
                return;
            case "quit":
                Application.Quit();
                return;
            case "goto":
            case "select":
            case "submit":
            case "click":
            case "slide":
            case "anim":
                if (!Act(words[0], words.Length > 1 ? words[1] : null, words.Skip(2).FirstOrDefault()))
                {
                    return;
                }
                break;
            default:
                Say($"Unknown command '{words[0]}'. {Help}");
                return;
        }
        Engine.Frame();
    }

    /// <summary>The commands on a named object; a name that finds nothing is said and changes nothing.</summary>
    private static bool Act(string command, string name, string value)
    {
        GameObject target = name == null ? EventSystem.current?.currentSelectedGameObject : Find(name);
        if (target == null)
        {
            Say(name == null ? "Nothing is selected." : $"There is no object named '{name}'.");
            return false;
        }
        Selectable selectable = target.GetComponent<Selectable>();
        if (command != "goto" && command != "anim" && selectable != null && !selectable.interactable)
        {
            Say($"'{name}' cannot be chosen.");
            return false;
        }
        switch (command)
        {
            case "goto":
                Transform player = GameObject.Find("Player").transform;
                Vector3 away = player.position - target.transform.position;
                away.y = 0;
                player.position = target.transform.position + (away.magnitude > 0.01f ? away.normalized : Vector3.right * -1f);
                break;
            case "select":
                EventSystem.current.SetSelectedGameObject(target);
                break;
            case "submit":
                EventSystem.current.SetSelectedGameObject(target);
                EventSystem.current.Submit();
                break;
            case "click":
                EventSystem.current.Click(target);
                break;
            case "slide":
                target.GetComponent<Slider>().value = Number(value);
                break;
            case "anim":
                target.SendMessage(value);
                break;
        }
        return true;
    }

    /// <summary>An active object by name; NAME#N is the N-th of that name.</summary>
    private static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 && int.TryParse(parts[1], out int n) ? n - 1 : 0;
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == parts[0]).Distinct().Skip(index).FirstOrDefault();
    }

    /// <summary>The screen: the loaded scenes, the rule set, the selection, each visible text and image, and what
    /// plays.</summary>
    public static void Show()
    {
        Say("Scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
            .Select(s => s.name + (s.path == SceneManager.GetActiveScene().path ? " (active)" : ""))));
        Say("Rule set: " + string.Join(", ", Device.AppliedRuleSets));
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        Say("Selected: " + (selected != null ? selected.name : "nothing"));
        foreach (Graphic graphic in UnityEngine.Object.FindObjectsOfType<Graphic>())
        {
            float alpha = graphic.color.a * graphic.canvasAlpha * graphic.GetComponentsInParent<CanvasGroup>().Aggregate(1f, (a, g) => a * g.alpha);
            if (graphic is TMP_Text text && text.VisibleText.Length > 0 && alpha > 0.01f)
            {
                Say($"  Text  {Path(graphic.transform)}: \"{text.VisibleText}\"{Faded(alpha)}");
            }
            else if (graphic is Image image && alpha > 0.01f)
            {
                Say($"  Image {Path(graphic.transform)}: {(image.sprite != null ? image.sprite.name : "blank")}{Faded(alpha)}");
            }
        }
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
        {
            Say($"Playing: {source.clip.name} on {source.outputAudioMixerGroup?.name ?? "no mixer group"}");
        }
        Say("Mixer: " + string.Join(", ", World.Mixer.ExposedParameters.Select(p => World.Mixer.GetFloat(p, out float dB) ? $"{p} {dB:0.#} dB" : p)));
    }

    private static string Faded(float alpha) => alpha < 0.99f ? $" (alpha {alpha:0.##})" : "";

    private static string Path(Transform transform) =>
        transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Say(string text) => Engine.Output.WriteLine(text);
}
