using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine player's part on the engine stand-in. It loads the Menu and runs
/// frames from commands typed on standard input.
/// </summary>
public static class Play
{
    public static void Main()
    {
        Start("progress.prefs");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// Starts afresh from the progress saved in the file: loads the Menu and runs its first frame.
    /// </summary>
    public static void Start(string prefsFile)
    {
        Engine.Reset(prefsFile);
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        float[] numbers = Numbers(argument);
        switch (words[0])
        {
            case "":
                break;
            case "press" or "move" or "release" when numbers.Length == 2:
                // The world point goes to screen pixels, as the player's pointer would be.
                Vector3 world = new Vector3(numbers[0], numbers[1], 0);
                Engine.Pointer(Camera.main.WorldToScreenPoint(world), words[0] != "release");
                Engine.Frame();
                break;
            case "click" when argument != "":
                if (!Engine.Click(argument)) Console.WriteLine($"No button named {argument}");
                break;
            case "wait" when numbers.Length == 1:
                Engine.Run(numbers[0]);
                break;
            case "show":
                Console.Write(Engine.Describe());
                break;
            default:
                Console.WriteLine($"Unknown command: {line.Trim()}");
                break;
        }
    }

    static float[] Numbers(string text)
    {
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                return new float[0];
        }
        return numbers;
    }
}
