using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The four scenes, built in code from the scripts and stand-in components, with blank
/// placeholder sprites named after what they show.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Layer numbers are indexes into this array, so Default is 0, Wall is 1 and Marker is 2.
        // NameToLayer gives -1 for any name not listed.
        Engine.Layers = new[] { "Default", "Wall", "Marker" };
        Engine.Register("Menu", Menu);
        // Level 1's map has no D, so its zero door offset is never handed to a door.
        Engine.Register("Level 1", () => Level(1, Vector2.zero,
            "#########",
            "#F..C...#",
            "#######.#",
            "#.C..C.M#",
            "#########"));
        // Level 2 has one button, B, and one door, D. The door gets (0, -1) as its open position
        // offset.
        Engine.Register("Level 2", () => Level(2, new Vector2(0, -1),
            "#########",
            "#M..C..B#",
            "#######.#",
            "#F..D.C.#",
            "#########"));
        Engine.Register("Result", Result);
    }

    static void Menu()
    {
        CameraAndEvents();
        // Set finds fields by name, so a misspelt or renamed field makes GetField return null and
        // the SetValue call throw.
        var menu = new GameObject("Menu Manager").AddComponent<MenuManager>();
        // The icon prefab comes from Engine.Asset, so it is kept out of the engine's object list.
        // Find and Describe never see it; only its Instantiate copies join the scene.
        Set(menu, "cheeseIconPrefab", Engine.Asset("Cheese Icon").AddComponent<Image>());
        Set(menu, "levelParents", new[]
        {
            new GameObject("Level 1 Cheese").transform,
            new GameObject("Level 2 Cheese").transform
        });
        // GameObject.Find looks these buttons up by these object names when the click command
        // runs, for example "click Level 2".
        Set(menu, "levelButtons", new[] { Button("Level 1"), Button("Level 2") });
        Set(menu, "resetButton", Button("Reset"));
        CheeseSprites(menu);
    }

    static void Result()
    {
        CameraAndEvents();
        var result = new GameObject("Result Display").AddComponent<ResultDisplay>();
        Set(result, "collectedCheeseIcons", CheeseIcons());
        Set(result, "newRecordText", Text("New Record", "New record!"));
        CheeseSprites(result);
        // The scene's inspector wires the button to ReturnToMenu.
        Button("Menu").onClick.AddListener(result.ReturnToMenu);
    }

    /// <summary>
    /// Column c of the map is x = c; row r, counted from the top, is y = rows - 1 - r + 0.5.
    /// </summary>
    static void Level(int levelIndex, Vector2 doorOffset, params string[] map)
    {
        CameraAndEvents();
        new GameObject("Grid").AddComponent<GridManager>();
        Set(new GameObject("Level Controller").AddComponent<LevelController>(), "levelIndex", levelIndex);
        var cheeseManager = new GameObject("Cheese Manager").AddComponent<CheeseManager>();
        cheeseManager.cheeseIcons = CheeseIcons();
        CheeseSprites(cheeseManager);

        var placer = new GameObject("Marker Placer").AddComponent<MarkerPlacer>();
        placer.maxMarkers = 3;
        placer.markersText = Text("Markers", "");
        // One prefab for each DirectionMarker.Direction value, 0 to 3, in the enum's order, so
        // markerPrefabs[i] holds the marker for direction i.
        placer.markerPrefabs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var direction = (DirectionMarker.Direction)i;
            GameObject prefab = Cell(Engine.Asset("Marker " + direction), Vector2.zero, true);
            // Instantiate copies the tag and layer to each clone, so every placed marker is on the
            // Marker layer and tagged Marker.
            prefab.layer = LayerMask.NameToLayer("Marker");
            prefab.tag = "Marker";
            prefab.AddComponent<DirectionMarker>().markerDirection = direction;
            placer.markerPrefabs[i] = prefab;
        }

        var doors = new List<DoorController>();
        var buttons = new List<ButtonController>();
        for (int r = 0; r < map.Length; r++)
        {
            for (int c = 0; c < map[r].Length; c++)
            {
                // For example, with Level 1's five rows, the M at row 3, column 7 lands at (7, 5 -
                // 1 - 3 + 0.5) = (7, 1.5). The top row sits at y = 4.5 and the bottom row at 0.5.
                var at = new Vector2(c, map.Length - 1 - r + 0.5f);
                // Any other character, such as '.', leaves the cell empty.
                switch (map[r][c])
                {
                    case '#':
                        Cell(new GameObject("Wall"), at, false).layer = LayerMask.NameToLayer("Wall");
                        break;
                    case 'M':
                        // The mouse's box is not a trigger. It still gets OnTriggerEnter2D from
                        // trigger cells such as cheese, the button, the finish hole and placed
                        // markers, but never from walls or doors.
                        GameObject mouse = Cell(new GameObject("Mouse"), at, false);
                        // The interaction collider is smaller than a cell.
                        mouse.GetComponent<BoxCollider2D>().size = Vector2.one * 0.5f;
                        mouse.tag = "Player";
                        mouse.AddComponent<MouseController>();
                        break;
                    case 'C':
                        GameObject cheese = Cell(new GameObject("Cheese"), at, true);
                        cheese.tag = "Cheese";
                        cheese.AddComponent<Cheese>();
                        break;
                    case 'B':
                        var button = Cell(new GameObject("Button"), at, true).AddComponent<ButtonController>();
                        button.pressedSprite = new Sprite("Button Pressed");
                        button.releasedSprite = new Sprite("Button Released");
                        buttons.Add(button);
                        break;
                    case 'D':
                        var door = Cell(new GameObject("Door"), at, false).AddComponent<DoorController>();
                        // The door shares the Wall layer, so any query masked to Wall also finds
                        // the door.
                        door.gameObject.layer = LayerMask.NameToLayer("Wall");
                        door.openPositionOffset = doorOffset;
                        doors.Add(door);
                        break;
                    case 'F':
                        Cell(new GameObject("Finish Hole"), at, true).AddComponent<FinishHole>();
                        break;
                }
            }
        }
        // A button controls every door of its level.
        buttons.ForEach(b => b.controlledDoors = doors.ToArray());
    }

    static void CameraAndEvents()
    {
        // MainCamera is the tag by which Unity's Camera.main finds the camera, and Play's pointer
        // commands convert world points through Camera.main.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // The maps are 9 cells wide and 5 high. Cells span x 0 to 8 and y 0.5 to 4.5, so (4, 2.5)
        // is the middle of the map.
        camera.transform.position = new Vector3(4, 2.5f, -10);
        camera.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // A map cell: its sprite, named after the object, and a box the size of a cell.
    static GameObject Cell(GameObject cell, Vector2 at, bool isTrigger)
    {
        cell.transform.position = at;
        cell.AddComponent<SpriteRenderer>().sprite = new Sprite(cell.name);
        // The box keeps BoxCollider2D's default size of one, so neighbouring cells only touch
        // edges. For x = 3 and x = 4, |d| * 2 = 2 is not less than 1 + 1, so they don't overlap
        // and never trigger each other.
        cell.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
        return cell;
    }

    static Image[] CheeseIcons()
    {
        var icons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            icons[i] = new GameObject($"Cheese Icon {i + 1}").AddComponent<Image>();
        }
        return icons;
    }

    static Button Button(string name) => new GameObject(name).AddComponent<Button>();

    static TMP_Text Text(string name, string text)
    {
        TMP_Text label = new GameObject(name).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The target's type must declare both collectedSprite and emptySprite fields, or Set throws.
    /// </summary>
    static void CheeseSprites(MonoBehaviour target)
    {
        Set(target, "collectedSprite", new Sprite("Cheese Collected"));
        Set(target, "emptySprite", new Sprite("Cheese Empty"));
    }

    // Sets a serialized field, private ones included, as the inspector does.
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
}
