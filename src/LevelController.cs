/*
 * On FinishLevel, records the level number and cheese counts in static properties that outlive the
 * scene change, stores the new count, then loads Result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    public static int LastCompletedLevel { get; private set; }
    public static int LastCollectedCheese { get; private set; }
    public static int PreviousCollectedCheese { get; private set; }

    [SerializeField] private int levelIndex = 1;

    void Start()
    {
        CheeseProgressManager.EnsureInitialization();
    }

    public void FinishLevel()
    {
        LastCompletedLevel = levelIndex;

        if (CheeseManager.Instance != null)
        {
            LastCollectedCheese = CheeseManager.Instance.CollectedCount;
            // Read before the save below; in the other order it would always equal the new count.
            PreviousCollectedCheese = CheeseProgressManager.Instance.GetLevelProgress(levelIndex);
            CheeseProgressManager.Instance.SaveLevelProgress(levelIndex, LastCollectedCheese);
        }

        SceneManager.LoadScene("Result");
    }
}
