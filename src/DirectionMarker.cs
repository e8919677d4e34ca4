/*
 * A trigger on the grid that steers the mouse: when a Player-tagged collider carrying
 * MouseController enters, it passes the unit vector of markerDirection to TryChangeDirection. With
 * disableAfterUse it then hides and ignores entries for cooldownTime seconds before reappearing.
 * In the editor, gizmos draw the direction as a short line.
 */
using System.Collections;
using UnityEngine;

public class DirectionMarker : MonoBehaviour
{
    public enum Direction
    {
        /// <summary>
        /// The order Up, Right, Down, Left matches the index MarkerPlacer.DirectionToIndex gives
        /// each direction.
        /// </summary>
        Up,
        Right, 
        Down,
        Left
    }

    public Direction markerDirection = Direction.Up;

    [Header("Settings")]
    public bool disableAfterUse = true;
    public float cooldownTime = 1f;
    private bool isActive = true;
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer == null)
        {
            Debug.LogWarning("DirectionMarker: SpriteRenderer not found!");
        }
    }

    private Vector2Int GetDirectionVector()
    {
        switch (markerDirection)
        {
            case Direction.Up: return Vector2Int.up;
            case Direction.Right: return Vector2Int.right;
            case Direction.Down: return Vector2Int.down;
            case Direction.Left: return Vector2Int.left;
            // Values outside the four named cases fall back to up.
            default: return Vector2Int.up;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isActive) return;

        if (other.CompareTag("Player"))
        {
            MouseController mouse = other.GetComponent<MouseController>();
            if (mouse != null)
            {
                mouse.TryChangeDirection(GetDirectionVector());

                if (disableAfterUse)
                {
                    // The marker is spent after the call whatever TryChangeDirection does.
                    isActive = false;
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.enabled = false;
                    }
                    StartCoroutine(ReactivateMarker());
                }
            }
        }
    }

    private IEnumerator ReactivateMarker()
    {
        yield return new WaitForSeconds(cooldownTime);
        isActive = true;
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = true;
        }
    }

    private void OnDrawGizmos()
    {
        Vector2 dirVector = GetDirectionVector();
        Gizmos.color = isActive ? Color.cyan : Color.gray;
        // The line reaches 0.7 units toward the direction with a 0.1-radius sphere at its tip,
        // cyan while active and gray during cooldown.
        Gizmos.DrawLine(transform.position, transform.position + (Vector3)dirVector * 0.7f);
        Gizmos.DrawSphere(transform.position + (Vector3)dirVector * 0.7f, 0.1f);
    }
}
