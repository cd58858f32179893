// The start: a host program that plays the engine's part for the game's scripts. It registers the
// build's scenes, loads the main menu, runs frames and sends the player's clicks, read from
// standard input a command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>The lines of settings.txt beside the program, as key = value.</summary>
    public static readonly Dictionary<string, string> Settings = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "settings.txt"))
        .Where(line => line.Contains('=') && !line.StartsWith("#"))
        .ToDictionary(line => line.Split('=', 2)[0].Trim(), line => line.Split('=', 2)[1].Trim());

    public static void Main() => Run(Console.In);

    /// <summary>Starts at the main menu and takes commands until the input ends or the game quits.</summary>
    public static void Run(TextReader input)
    {
        Start();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null) Command(line);
    }

    public static void Start()
    {
        Engine.Reset();
        Application.internetReachability = Enum.Parse<NetworkReachability>(Settings["internetReachability"]);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// OBJECT METHOD [ARGUMENT] sends METHOD to the active object of that name, as a click or a collision
    /// would; wait SECONDS runs frames; show OBJECT prints whether it is active, and its text or value.
    /// </summary>
    public static void Command(string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2) return;
        if (words[0] == "wait")
        {
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words[0] == "show")
        {
            Show(words[1]);
            return;
        }
        var target = GameObject.Find(words[0]);
        var receivers = target == null ? new List<MonoBehaviour>() : target.components.OfType<MonoBehaviour>().ToList();
        bool received = false;
        foreach (var receiver in receivers)
        {
            var method = receiver.GetType().GetMethod(words[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) continue;
            var parameters = method.GetParameters();
            received = true;
            receiver.Message(words[1], parameters.Select(p => Argument(words.Length > 2 ? words[2] : "", p.ParameterType)).ToArray());
        }
        if (!received) Console.WriteLine($"No active object {words[0]} takes {words[1]}");
    }

    static object Argument(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type == typeof(GameObject)) return Engine.FindAny(text);
        if (typeof(Component).IsAssignableFrom(type)) return Engine.FindAny(text)?.GetComponent(type);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Show(string name)
    {
        var shown = Engine.FindAny(name);
        if (shown == null)
        {
            Console.WriteLine(name + " is not in the scene");
            return;
        }
        var text = shown.GetComponent<Text>();
        var slider = shown.GetComponent<Slider>();
        Console.WriteLine(name + (shown.activeInHierarchy ? " active" : " inactive")
            + (text != null ? ": " + text.text : slider != null ? ": " + slider.value.ToString(CultureInfo.InvariantCulture) : ""));
    }
}
