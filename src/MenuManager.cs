/*
 * Builds the level menu. Start makes sure the progress store exists and instantiates three cheese
 * icons under each level parent, filled from that level's stored count. It binds each button to
 * the scene named Level N and unlocks buttons from stored progress. Array position i stands for
 * level i + 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour
{
    [Header("Cheese UI Settings")]
    [SerializeField] private Image cheeseIconPrefab;
    [SerializeField] private Transform[] levelParents;
    [SerializeField] private Sprite collectedSprite;
    [SerializeField] private Sprite emptySprite;

    [Header("Buttons")]
    [SerializeField] private Button resetButton;
    [SerializeField] private Button[] levelButtons;

    private List<Image>[] levelCheeseIcons;

    void Start()
    {
        CheeseProgressManager.EnsureInitialization();
        InitializeLevelUI();
        InitializeButtons();
    }

    void InitializeLevelUI()
    {
        levelCheeseIcons = new List<Image>[levelParents.Length];

        for (int i = 0; i < levelParents.Length; i++)
        {
            levelCheeseIcons[i] = new List<Image>();
            int levelIndex = i + 1;
            int collectedCount = CheeseProgressManager.Instance.GetLevelProgress(levelIndex);

            for (int j = 0; j < 3; j++)
            {
                Image icon = Instantiate(cheeseIconPrefab, levelParents[i]);
                // Icons fill from the first one: a stored count of 2 marks the first two
                // collected.
                icon.sprite = j < collectedCount ? collectedSprite : emptySprite;
                levelCheeseIcons[i].Add(icon);
            }
        }
    }

    void InitializeButtons()
    {   
        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Copied per iteration so each listener keeps its own level; capturing the loop
            // variable i would give every listener its final value.
            int levelIndex = i + 1;
            levelButtons[i].onClick.AddListener(() => LoadLevel(levelIndex));
        }

        resetButton.onClick.AddListener(ResetAllProgress);
        UpdateLevelButtonsState();
    }

    void UpdateLevelButtonsState()
    {
        levelButtons[0].interactable = true;

        for (int i = 1; i < levelButtons.Length; i++)
        {
            // GetLevelProgress(i) is the level before button i, so Level 3 unlocks when Level 2
            // has a stored count above 0. A level saved with 0 cheese keeps the next one locked.
            int previousLevelProgress = CheeseProgressManager.Instance.GetLevelProgress(i);
            levelButtons[i].interactable = previousLevelProgress > 0;
        }
    }

    public void LoadLevel(int levelIndex)
    {
        SceneManager.LoadScene($"Level {levelIndex}");
    }

    void ResetAllProgress()
    {
        CheeseProgressManager.Instance.ResetAllProgress();

        for (int i = 0; i < levelCheeseIcons.Length; i++)
        {
            foreach (Image icon in levelCheeseIcons[i])
            {
                icon.sprite = emptySprite;
            }
        }

        UpdateLevelButtonsState();
        Debug.Log("Весь прогресс сброшен!");
    }
}
