/*
 * Drives the game through text commands sent to Play.Command and checks what they print, since
 * Console output (including Debug.Log lines) is redirected into one StringWriter per test. xUnit
 * builds a new instance per test, so each test gets its own temporary prefs file, passed to
 * Play.Start in the constructor and deleted in Dispose. Run clears the captured text before each
 * batch, while Trace steps Engine.Frame directly and samples the mouse between frames. Assertions
 * match the printed scene with substrings and multiline regex counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static System.FormattableString;

/// <summary>
/// One test a job, played through play/'s scenes and commands on the engine stand-in. The tests
/// share the engine's static state, so they stay in one class and run one at a time.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Path.GetTempFileName creates an empty file, so a test starts with no saved progress.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Redirected before Play.Start so that anything printed while starting is captured too.
        Console.SetOut(output);
        Play.Start(prefs);
    }

    /// <summary>
    /// Console stays pointed at this writer until the next test's constructor replaces it.
    /// </summary>
    public void Dispose() => File.Delete(prefs);

    // Runs the commands and returns what they printed.
    string Run(params string[] commands)
    {
        // The builder is cleared instead of swapping writers, so Console keeps writing here and
        // text printed after Run returns, such as frames stepped by Trace, is still read by
        // output.ToString().
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Play.Command(command);
        return output.ToString();
    }

    /// <summary>
    /// Eight seconds lets the Level 1 mouse reach the finish, which unlocks Level 2 before it is
    /// clicked.
    /// </summary>
    void UnlockLevel2() => Run("click Level 1", "wait 8", "click Menu", "click Level 2");

    /// <summary>
    /// Multiline makes ^ and $ anchor to each printed line rather than the whole text.
    /// </summary>
    static int Count(string text, string pattern) => Regex.Matches(text, pattern, RegexOptions.Multiline).Count;

    /// <summary>
    /// The mouse's states, frame by frame, as "x,y angle" whenever it stands on a cell's centre
    /// facing along an axis, until it leaves the scene.
    /// </summary>
    static string Trace(float seconds)
    {
        var states = new List<string>();
        // Each frame is 0.02 seconds, so Trace(10) steps at most 500 frames.
        for (int i = 0; i < seconds / Time.deltaTime; i++)
        {
            Engine.Frame();
            GameObject mouse = GameObject.Find("Mouse");
            if (mouse == null) break;
            Vector3 p = mouse.transform.position;
            float angle = mouse.transform.rotation.eulerAngles.z;
            string state = Invariant($"{p.x},{p.y} {angle}");
            // Only whole x, y ending in .5 and angles on a multiple of 90 are kept, and a repeat
            // of the previous entry is dropped, so a mouse turning in place logs each heading
            // once.
            if (p.x % 1 == 0 && p.y % 1 == 0.5f && angle % 90 == 0 && (states.Count == 0 || states[^1] != state))
                states.Add(state);
        }
        return string.Join("|", states);
    }

    [Fact]
    public void MenuOpensLevel1AndKeepsLevel2Locked()
    {
        string menu = Run("show");
        // A fresh start shows three empty cheese icons for each level, and Level 2's button line
        // ends in "locked".
        Assert.Equal(3, Count(menu, "in Level 1 Cheese image Cheese Empty shown$"));
        Assert.Equal(3, Count(menu, "in Level 2 Cheese image Cheese Empty shown$"));
        Assert.Equal(1, Count(menu, "^Level 2 .* button locked$"));
        // The short wait lets a requested scene load, since loading takes effect at the end of a
        // frame.
        Assert.DoesNotContain("Mouse", Run("click Level 2", "wait 0.1", "show"));
        Assert.Contains("Mouse", Run("click Level 1", "wait 0.1", "show"));
    }

    [Fact]
    public void MouseWalksByItself()
    {
        Run("click Level 1");
        // The mouse climbs from 7,1.5 facing 0 to 7,3.5, turns through 270 and 180 to 90 at the
        // wall, then walks left one cell at a time.
        Assert.Equal("7,1.5 0|7,2.5 0|7,3.5 0|7,3.5 270|7,3.5 180|7,3.5 90|6,3.5 90|5,3.5 90|4,3.5 90"
            + "|3,3.5 90|2,3.5 90|1,3.5 90", Trace(10));
        Assert.Contains("Cheese collected: 1/3", output.ToString());

        Run("click Menu", "click Level 2");
        Assert.Equal("1,3.5 0|1,3.5 270|2,3.5 270|3,3.5 270|4,3.5 270|5,3.5 270|6,3.5 270|7,3.5 270"
            + "|7,3.5 180|7,2.5 180|7,1.5 180|7,1.5 90|6,1.5 90|5,1.5 90|4,1.5 90|3,1.5 90|2,1.5 90|1,1.5 90",
            Trace(15));
    }

    [Fact]
    public void DragPlacesAMarker()
    {
        // A drag from (3.2, 1.2) upward snaps an Up marker to the cell centre (3, 1.5) and takes
        // one from the pool of three.
        string shown = Run("click Level 1", "press 3.2 1.2", "move 3.2 1.6", "release 3.1 2.2", "wait 0.02", "show");
        Assert.Contains("Marker Up(Clone) (3.00, 1.50, 0.00) facing 0 in Grid sprite Marker Up shown", shown);
        Assert.Contains("Markers (0.00, 0.00, 0.00) facing 0 text \"2/3\"", shown);
    }

    [Fact]
    public void ShortDragsWallsAndAnEmptyPoolPlaceNoMarker()
    {
        // The first drag moves only 0.4 units and the second also places nothing, so the pool
        // stays at 3/3.
        string shown = Run("click Level 1", "press 4.2 1.2", "release 4.1 1.6",
            "press 3.2 0.2", "move 3.2 1.2", "release 2.2 1.2", "wait 0.02", "show");
        Assert.Equal(0, Count(shown, "^Marker (Up|Right|Down|Left)"));
        Assert.Contains("text \"3/3\"", shown);

        // Four leftward drags are made but only three markers appear, and the pool ends at 0/3.
        shown = Run("press 2.2 1.2", "release 1.2 1.2", "press 3.2 1.2", "release 2.2 1.2",
            "press 4.2 1.2", "release 3.2 1.2", "press 5.2 1.2", "release 4.2 1.2", "wait 0.02", "show");
        Assert.Equal(3, Count(shown, "^Marker Left"));
        Assert.Contains("text \"0/3\"", shown);
    }

    [Fact]
    public void PressingAMarkerGivesItBack()
    {
        // A press and release on the same spot over a placed marker removes it and restores the
        // pool.
        string shown = Run("click Level 1", "press 3.2 1.2", "release 3.2 2.2",
            "press 3.2 1.2", "release 3.2 1.2", "wait 0.02", "show");
        Assert.DoesNotContain("Marker Up", shown);
        Assert.Contains("text \"3/3\"", shown);
    }

    [Fact]
    public void MarkerSteersTheMouse()
    {
        // The Left marker sits in the mouse's path, so within 0.2 seconds the mouse faces 90 and
        // the marker is hidden until a second later.
        Run("click Level 1", "press 7.2 1.2", "release 6.2 1.2", "wait 0.2");
        Assert.Equal(90, GameObject.Find("Mouse").transform.rotation.eulerAngles.z);
        Assert.Contains("sprite Marker Left hidden", Run("show"));
        Assert.Contains("sprite Marker Left shown", Run("wait 1", "show"));
        Assert.Contains("2,1.5 90|1,1.5 90|1,1.5 0|1,1.5 270|2,1.5 270", Trace(8));
        Assert.Contains("Cheese collected: 2/3", output.ToString());

        // A marker dropped under the mouse while it turns at a wall leaves the turn whole.
        Play.Start(prefs);
        // After 1.92 seconds the mouse is turning at the wall at 7,3.5 when the marker lands under
        // it.
        Run("click Level 1", "wait 1.92", "press 7.2 3.2", "release 7.2 2.2");
        Assert.Contains("7,3.5 90|6,3.5 90", Trace(2));
    }

    [Fact]
    public void CheeseFillsTheHudFromTheLastIcon()
    {
        UnlockLevel2();
        string shown = Run("wait 3", "show");
        Assert.Contains("Cheese collected: 1/2", shown);
        Assert.Equal(1, Count(shown, @"^Cheese \("));
        Assert.Matches("Cheese Icon 1 .*image Cheese Empty hidden", shown);
        Assert.Matches("Cheese Icon 2 .*image Cheese Empty shown", shown);
        Assert.Matches("Cheese Icon 3 .*image Cheese Collected shown", shown);
    }

    [Fact]
    public void ButtonSlidesTheDoorOpen()
    {
        UnlockLevel2();
        // Before the button is pressed, the door cell at (4, 1.5) counts as a wall.
        Assert.True(GridManager.Instance.IsWallAtPosition(new Vector2(4, 1.5f)));
        string shown = Run("wait 5.2", "show");
        Assert.Contains("Door (4.00, 0.50, 0.00)", shown);
        Assert.Contains("sprite Button Pressed", shown);
        Assert.False(GridManager.Instance.IsWallAtPosition(new Vector2(4, 1.5f)));
        Assert.Contains("sprite Button Released", Run("wait 1", "show"));
        Assert.Contains("5,1.5 90|4,1.5 90|3,1.5 90", Trace(8));
    }

    [Fact]
    public void FinishStopsTheMouseSavesAndOpensResult()
    {
        Run("click Level 1");
        GameObject mouse = GameObject.Find("Mouse");
        string result = Run("wait 8", "show");
        // On finishing, both the controller and the sprite renderer are disabled.
        Assert.False(mouse.GetComponent<MouseController>().enabled);
        Assert.False(mouse.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains("LevelCheese_1=1", File.ReadAllText(prefs));
        Assert.Contains("Result Display", result);
    }

    [Fact]
    public void ResultShowsTheRunAndANewRecord()
    {
        string result = Run("click Level 1", "wait 8", "show");
        Assert.Matches("Cheese Icon 2 .*image Cheese Empty", result);
        Assert.Matches("Cheese Icon 3 .*image Cheese Collected", result);
        Assert.Contains("New Record", result);

        // The menu now shows one collected cheese for Level 1 and Level 2's button without
        // "locked".
        string menu = Run("click Menu", "wait 0.02", "show");
        Assert.Equal(1, Count(menu, "in Level 1 Cheese image Cheese Collected"));
        Assert.Equal(1, Count(menu, "^Level 2 .* button$"));
        Assert.DoesNotContain("New Record", Run("click Level 1", "wait 8", "show"));
    }

    [Fact]
    public void ResetForgetsAllProgress()
    {
        string menu = Run("click Level 1", "wait 8", "click Menu", "click Reset", "show");
        Assert.Equal(6, Count(menu, "image Cheese Empty"));
        Assert.Equal(1, Count(menu, "^Level 2 .* button locked$"));
        // Reset leaves the prefs file with no lines.
        Assert.Empty(File.ReadAllText(prefs));
    }

    [Fact]
    public void ProgressLastsToTheNextStart()
    {
        Run("click Level 1", "wait 8");
        // Starting again reads the same prefs file written by the finished run.
        Play.Start(prefs);
        string menu = Run("show");
        Assert.Equal(1, Count(menu, "in Level 1 Cheese image Cheese Collected"));
        Assert.Equal(1, Count(menu, "^Level 2 .* button$"));
    }

    [Fact]
    public void ShowListsTheDirectionGizmos()
    {
        string shown = Run("click Level 1", "press 3.2 1.2", "release 3.2 2.2", "wait 0.02", "show");
        Assert.Contains("gizmo line (3.00, 1.50, 0.00) -> (3.00, 2.20, 0.00) RGBA(0.000, 1.000, 1.000, 1.000)", shown);
        Assert.Contains("gizmo line (7.00, 1.50, 0.00) -> (7.00, 2.30, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)", shown);
    }
}
