/*
 * When a collider with playerTag and a MouseController enters, stops the mouse, hides its sprite
 * and asks the scene's LevelController to finish the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishHole : MonoBehaviour
{
    [SerializeField] private string playerTag = "Player";

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(playerTag))
        {
            MouseController mouse = other.GetComponent<MouseController>();
            if (mouse != null)
            {
                mouse.StopMovement();

                SpriteRenderer mouseRenderer = other.GetComponent<SpriteRenderer>();
                if (mouseRenderer != null)
                {
                    mouseRenderer.enabled = false;
                }

                CompleteLevel();
            }
        }
    }
    private void CompleteLevel()
    {
        // The controller is looked up at completion; without one, an error is logged and the mouse
        // stays stopped and hidden.
        LevelController levelController = FindAnyObjectByType<LevelController>();
        if (levelController != null)
        {
            levelController.FinishLevel();
        }
        else
        {
            Debug.LogError("LevelController не найден!");
        }
    }
}
