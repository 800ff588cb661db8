// The start: registers a builder for each scene, loads the first one, runs the frame loop and takes
// typed commands from standard input, one a line, as a user's pointer would.
using System;
using System.Globalization;
using System.Linq;
using EduUtils.Visual;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>True when the quiz scene was started on its own, as a developer presses Play in it.</summary>
    public static bool DebugStart;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Interface");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Start(string scene)
    {
        DebugStart = scene == Scenes.Quiz;
        EngineHost.RegisterScene(Scenes.Menu, Scenes.BuildMenu);
        EngineHost.RegisterScene(Scenes.Quiz, Scenes.BuildQuiz);
        EngineHost.Start(scene);
        EngineHost.Run(0.1f);
    }

    /// <summary>
    /// hover NAME, click NAME, wait SECONDS or look; after each command a few frames run.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                return;
            case "wait":
                EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return;
            case "look":
                Look();
                return;
            case "hover":
            case "click":
                Point(words[0] == "click", argument);
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0] + " (hover NAME, click NAME, wait SECONDS, look)");
                return;
        }
        EngineHost.Run(0.05f, 5);
    }

    /// <summary>The first shown object of that name, or null.</summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>(false).Select(t => t.gameObject).FirstOrDefault(go => go.name == name);

    /// <summary>
    /// A click on a Button presses it; otherwise the pointer moves onto the object, and a click
    /// releases the mouse button there.
    /// </summary>
    static void Point(bool click, string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            Console.WriteLine("Nothing named " + name + " is shown.");
            return;
        }
        Button button = target.GetComponent<Button>();
        if (click && button != null)
        {
            if (button.interactable)
                button.onClick.Invoke();
            return;
        }
        EngineHost.MovePointer(target.transform.position);
        if (click)
            EngineHost.ReleaseMouseButton();
    }

    /// <summary>Prints what the screen shows: the scene, then each active text and image.</summary>
    static void Look()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>(false).Where(t => t.parent == null))
            Look(transform);
    }

    /// <summary>Depth first, in hierarchy order, so what is drawn later is printed later.</summary>
    static void Look(Transform transform)
    {
        GameObject go = transform.gameObject;
        string grey = go.GetComponent<EDUGrayscale>() != null ? " grey" : "";
        TMP_Text text = go.GetComponent<TMP_Text>();
        Image image = go.GetComponent<Image>();
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (text != null)
            Console.WriteLine("text " + go.name + ": " + text.text);
        if (image != null)
            Console.WriteLine("image " + go.name + ": " + image.sprite?.name + " " + image.color + " " + image.material?.name + grey);
        if (sprite != null)
            Console.WriteLine("sprite " + go.name + ": " + sprite.sprite?.name + grey);
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf)
                Look(transform.GetChild(i));
    }
}
