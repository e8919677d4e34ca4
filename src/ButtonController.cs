/*
 * Toggles every door in controlledDoors when a collider tagged Player enters this trigger and
 * shows the pressed sprite. It then ignores further entries for cooldown seconds before restoring
 * the released sprite.
 */
using UnityEngine;
using System.Collections;

public class ButtonController : MonoBehaviour
{
    public DoorController[] controlledDoors;

    [Header("Button Settings")]
    public float cooldown = 1f; // Кулдаун в секундах

    [Header("Visual Settings")]
    public Sprite pressedSprite; // Спрайт для нажатого состояния
    public Sprite releasedSprite; // Спрайт для отпущенного состояния
    private SpriteRenderer spriteRenderer;
    private bool isOnCooldown = false; // Флаг кулдауна

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null && releasedSprite != null)
        {
            spriteRenderer.sprite = releasedSprite;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isOnCooldown || !other.CompareTag("Player")) return;
        ActivateButton();
    }

    private void ActivateButton()
    {
        if (spriteRenderer != null && pressedSprite != null)
        {
            spriteRenderer.sprite = pressedSprite;
        }

        // A door listed twice moves only once: its first ToggleDoor starts MoveDoor, which sets
        // isMoving before its first yield, so the second call returns early.
        foreach (var door in controlledDoors)
        {
            door.ToggleDoor();
        }

        StartCoroutine(CooldownRoutine());
    }

    private IEnumerator CooldownRoutine()
    {
        // StartCoroutine runs this up to the first yield at once, so the flag is already set when
        // ActivateButton returns.
        isOnCooldown = true;
        yield return new WaitForSeconds(cooldown);
        isOnCooldown = false;

        if (spriteRenderer != null && releasedSprite != null)
        {
            spriteRenderer.sprite = releasedSprite;
        }
    }
}
