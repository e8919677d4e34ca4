/*
 * Stores a cheese count per level in PlayerPrefs under the prefix plus the level number, so level
 * 2 uses LevelCheese_2. The single instance survives scene loads, and EnsureInitialization creates
 * one when none exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheeseProgressManager : MonoBehaviour
{
    public static CheeseProgressManager Instance;
    private const string ProgressPrefix = "LevelCheese_";
    private List<string> progressKeys = new List<string>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveLevelProgress(int levelIndex, int cheeseCount)
    {
        string key = ProgressPrefix + levelIndex.ToString();
        // Overwrites the stored value with this count, even when it is lower.
        PlayerPrefs.SetInt(key, cheeseCount);
        PlayerPrefs.Save();

        if (!progressKeys.Contains(key))
            progressKeys.Add(key);
    }

    public int GetLevelProgress(int levelIndex)
    {
        // Levels never saved read as 0.
        return PlayerPrefs.GetInt(ProgressPrefix + levelIndex.ToString(), 0);
    }

    public void ResetAllProgress()
    {
        foreach (string key in progressKeys)
        {
            PlayerPrefs.DeleteKey(key);
        }
        PlayerPrefs.Save();
        progressKeys.Clear();

        // DeleteAll also removes PlayerPrefs keys outside this prefix.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public static void EnsureInitialization()
    {
        if (Instance == null)
        {
            GameObject obj = new GameObject("CheeseProgressManager");
            // AddComponent runs Awake immediately on the new active object, so Instance is set
            // when this method returns.
            obj.AddComponent<CheeseProgressManager>();
        }
    }
}
