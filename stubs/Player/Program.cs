// The host: does what the Unity player does. It loads the scene named on the command line
// (Menu, Game LEVEL or Editor LEVEL), runs frames and passes on the commands typed on standard
// input: click X Y, press NAME, key KEY, wait SECONDS, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("PLAYER_PREFS");
        if (!string.IsNullOrEmpty(prefs))
        {
            PlayerPrefs.FilePath = prefs;
        }

        string scene = args.Length > 0 ? args[0] : "Menu";
        if (args.Length > 1)
        {
            int level = int.Parse(args[1], CultureInfo.InvariantCulture);
            GameController.SelectedLevel = scene == "Game" ? level : GameController.SelectedLevel;
            Scenes.EditorLevel = level;
        }
        Scenes.Register();
        Engine.LoadScene(scene);

        string line;
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
        return 0;
    }

    /// <summary>
    /// Runs one command; false for quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "click" when words.Length == 3 && IsNumber(words[1]) && IsNumber(words[2]):
                Engine.Click(Number(words[1]), Number(words[2]));
                break;
            case "press" when words.Length == 2:
                if (!Engine.Press(words[1]))
                {
                    Console.WriteLine("no active button " + words[1]);
                }
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Engine.Key(key);
                break;
            case "wait" when words.Length == 2 && IsNumber(words[1]):
                Engine.Wait(Number(words[1]));
                break;
            case "show":
                Console.WriteLine(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click X Y | press NAME | key KEY | wait SECONDS | show | quit");
                break;
        }
        return true;
    }

    private static bool IsNumber(string word)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The screen: each active Text as "Name: text", each active Button as "[Name]" with
    /// "(disabled)" when it is not interactable, each image's sprite as "&lt;sprite&gt;", and the
    /// count of active enemies.
    /// </summary>
    public static string Show()
    {
        var lines = new List<string>();
        foreach (var gameObject in Engine.SceneObjects())
        {
            var text = gameObject.GetComponent<Text>();
            if (text != null)
            {
                lines.Add(gameObject.name + ": " + text.text);
            }
            var image = gameObject.GetComponent<Image>();
            string sprite = image != null && image.sprite != null ? " <" + image.sprite.name + ">" : "";
            var button = gameObject.GetComponent<Button>();
            if (button != null)
            {
                lines.Add("[" + gameObject.name + "]" + (button.interactable ? "" : " (disabled)") + sprite);
            }
            else if (sprite != "")
            {
                lines.Add(gameObject.name + sprite);
            }
        }
        lines.Add("enemies: " + GameObject.FindGameObjectsWithTag("Enemy").Length);
        return string.Join(Environment.NewLine, lines);
    }
}
