/*
 * When the Player touches it, adds one to the CheeseManager count and destroys itself.
 */
using UnityEngine;

public class Cheese : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            CheeseManager.Instance.CollectCheese();
            Destroy(gameObject);
        }
    }
}
