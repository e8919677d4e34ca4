/*
 * Slides a door between the position it had at Start and that position plus openPositionOffset,
 * easing over moveDuration seconds. ToggleDoor calls made while a move runs are ignored.
 */
using UnityEngine;
using System.Collections;

public class DoorController : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveDuration = 0.3f; // Время анимации в секундах
    public Vector2 openPositionOffset = Vector2.zero; // Смещение открытой позиции

    private Vector3 closedPosition;
    private bool isOpen = false;
    private bool isMoving = false;

    void Start()
    {
        closedPosition = transform.position;
    }

    public void ToggleDoor()
    {
        if (isMoving) return;

        Vector3 targetPosition = isOpen
            ? closedPosition
            : closedPosition + new Vector3(openPositionOffset.x, openPositionOffset.y, 0);

        StartCoroutine(MoveDoor(targetPosition));
        isOpen = !isOpen;
    }

    private IEnumerator MoveDoor(Vector3 targetPosition)
    {
        isMoving = true;
        Vector3 startPosition = transform.position;
        float elapsed = 0f;

        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            // SmoothStep clamps to 0..1 and eases both ends: with moveDuration 0.3 and elapsed
            // 0.075, the ratio is 0.25 and t is 0.15625.
            float t = Mathf.SmoothStep(0f, 1f, elapsed / moveDuration);
            transform.position = Vector3.Lerp(startPosition, targetPosition, t);
            yield return null;
        }

        // Snaps to the exact target; with moveDuration at or below zero the loop is skipped and
        // the door jumps here.
        transform.position = targetPosition;
        isMoving = false;
    }
}
