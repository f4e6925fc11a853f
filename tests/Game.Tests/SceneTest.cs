using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one program-wide state, as the player is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test in the Player's scenes, with its own PlayerPrefs file, data folder (a copy of the
/// levels) and working folder, and with what the game prints kept in Output.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private static readonly string s_levels = Path.Combine(Application.dataPath, "Resources", "Levels");

    private readonly string _folder = Directory.CreateTempSubdirectory("game-test").FullName;
    private readonly string _oldFolder = Directory.GetCurrentDirectory();
    private readonly TextWriter _oldOutput = Console.Out;

    protected readonly StringWriter Output = new StringWriter();

    static SceneTest()
    {
        Scenes.Register();
    }

    protected SceneTest()
    {
        Directory.CreateDirectory(LevelsFolder);
        foreach (var file in Directory.GetFiles(s_levels, "*.json"))
        {
            File.Copy(file, Path.Combine(LevelsFolder, Path.GetFileName(file)));
        }
        Application.dataPath = _folder;
        PlayerPrefs.FilePath = Path.Combine(_folder, "prefs.txt");
        typeof(GameData).GetField("TotalStarsSavedValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        Directory.SetCurrentDirectory(_folder);
        Console.SetOut(Output);
        UnityEngine.Random.InitState(1);
        Engine.Errors.Clear();
    }

    public void Dispose()
    {
        Console.SetOut(_oldOutput);
        Directory.SetCurrentDirectory(_oldFolder);
        Directory.Delete(_folder, true);
        Assert.Empty(Engine.Errors);
    }

    protected string LevelsFolder => Path.Combine(_folder, "Resources", "Levels");

    protected static void Load(string scene, int level = 1)
    {
        GameController.SelectedLevel = level;
        Scenes.EditorLevel = level;
        Engine.LoadScene(scene);
    }

    /// <summary>
    /// Clicks the middle of a cell of the 11x7 field.
    /// </summary>
    protected static void ClickCell(int row, int column)
    {
        Engine.Click(column - 5, 3 - row);
    }

    protected static void Press(params string[] names)
    {
        foreach (var name in names)
        {
            Assert.True(Engine.Press(name), "no active button " + name);
        }
    }

    /// <summary>
    /// Builds a tower as the player does: the cell, then the tower button twice.
    /// </summary>
    protected static void Build(int row, int column, int type)
    {
        ClickCell(row, column);
        Press("Tower" + type, "Tower" + type);
    }

    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds / Engine.FrameTime && !condition(); frame++)
        {
            Engine.Frame();
        }
        return condition();
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static int Gold => int.Parse(Text("Gold"));

    protected static int Enemies => GameObject.FindGameObjectsWithTag("Enemy").Length;

    protected static string[] ActiveChildren(string name)
    {
        Transform parent = GameObject.Find(name).transform;
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.name).ToArray();
    }

    protected static string[] StarSprites(Transform parent, string prefix)
    {
        return Enumerable.Range(1, 3).Select(i => parent.Find(prefix + i).GetComponent<Image>().sprite.name).ToArray();
    }
}
