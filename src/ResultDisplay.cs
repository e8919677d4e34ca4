/*
 * Shows the finished level's result from the static values LevelController set before loading this
 * scene, and loads Menu from ReturnToMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class ResultDisplay : MonoBehaviour
{
    [Header("Cheese Display")]
    [SerializeField] private Image[] collectedCheeseIcons;
    [SerializeField] private Sprite collectedSprite;
    [SerializeField] private Sprite emptySprite;
    [SerializeField] private TMP_Text newRecordText;

    void Start()
    {
        // When this scene opens without a finished level, both counts are 0 and no record label
        // shows.
        int collectedCheese = LevelController.LastCollectedCheese;
        int previousProgress = LevelController.PreviousCollectedCheese;

        UpdateCheeseIcons(collectedCheese);
        // The record label shows only when this run's count is higher than the one stored before it.
        newRecordText.gameObject.SetActive(collectedCheese > previousProgress);
    }

    private void UpdateCheeseIcons(int collectedCount)
    {
        // Icons fill from the last index backward: with 3 icons and 2 collected, indices 2 and 1
        // get collectedSprite and index 0 gets emptySprite.
        for (int i = collectedCheeseIcons.Length - 1; i >= 0; i--)
        {
            int targetIndex = collectedCheeseIcons.Length - 1 - i;
            collectedCheeseIcons[i].sprite = (targetIndex < collectedCount)
                ? collectedSprite
                : emptySprite;
        }
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
