/*
 * Keeps the level's collected-cheese count and mirrors it on a row of UI icons. The first instance
 * becomes Instance, takes the number of Cheese-tagged objects present during its Awake as the
 * total, and draws the icons; later instances destroy themselves. Each CollectCheese call adds one
 * and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheeseManager : MonoBehaviour
{
    public static CheeseManager Instance { get; private set; }

    [Header("UI Settings")]
    public Image[] cheeseIcons;
    public Sprite collectedSprite;
    public Sprite emptySprite;

    private int collectedCount;
    private int totalCheese;

    public int CollectedCount => collectedCount;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            totalCheese = GameObject.FindGameObjectsWithTag("Cheese").Length;
            Debug.Log($"Found {totalCheese} cheese objects");

            UpdateUI();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void CollectCheese()
    {
        collectedCount++;
        Debug.Log($"Cheese collected: {collectedCount}/{totalCheese}");
        UpdateUI();
    }

    private void UpdateUI()
    {
        for (int i = 0; i < cheeseIcons.Length; i++)
        {
            // Everything is shown first so that the final loop alone decides which icons stay
            // hidden.
            cheeseIcons[i].enabled = true;
        }

        for (int i = 0; i < cheeseIcons.Length; i++)
        {
            // Icons fill from the last index backward: with 3 icons and 1 collected, index 2 gets
            // collectedSprite and indices 1 and 0 get emptySprite.
            int reverseIndex = cheeseIcons.Length - 1 - i;

            if (i < collectedCount)
            {
                cheeseIcons[reverseIndex].sprite = collectedSprite;
            }
            else
            {
                cheeseIcons[reverseIndex].sprite = emptySprite;
            }
        }

        // Icons beyond the level's cheese total are hidden at the front, where the fill ends, e.g. 3
        // icons with 2 cheese hides index 0.
        for (int i = 0; i < cheeseIcons.Length - totalCheese; i++)
        {
            cheeseIcons[i].enabled = false;
        }
    }
}
