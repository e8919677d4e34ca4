/*
 * Drives a grid-walking object that, on a repeating timer, steps one cell forward or turns when a
 * wall is ahead. The wall checks go through the shared GridManager instance. Turning and moving
 * run as nested coroutines, and a shared isMoving flag keeps a new step or an external direction
 * change from starting while one is still running. The facing is held as an index into the four
 * directions, and the transform rotation is kept in step with it.
 */
using UnityEngine;
using System.Collections;

public class MouseController : MonoBehaviour
{
    [Header("Параметры коллайдера")]
    public CircleCollider2D movementCollider;
    public BoxCollider2D interactionCollider;

    private GridManager gridManager;
    /// <summary>
    /// The order is clockwise, so adding 1 modulo 4 turns right and adding 3 turns left.
    /// </summary>
    private readonly Vector2Int[] directions = {
    Vector2Int.up,    // Север (0)
    Vector2Int.right, // Восток (1)
    Vector2Int.down,  // Юг (2)
    Vector2Int.left   // Запад (3)
};

    private int currentDirectionIndex;
    /// <summary>
    /// Set for the whole of a step or an external turn. StopMovement leaves it set so that
    /// TryChangeDirection stays blocked afterwards.
    /// </summary>
    private bool isMoving;

    [Header("Настройки движения")]
    public float moveDelay = 0.5f;
    public float moveDuration = 0.2f;
    public float rotationDuration = 0.1f;

    private void Start()
    {
        gridManager = GridManager.Instance;

        // Автоматическая настройка коллайдеров
        if (movementCollider == null)
        {
            movementCollider = GetComponent<CircleCollider2D>();
        }

        if (interactionCollider == null)
        {
            interactionCollider = GetComponent<BoxCollider2D>();
        }

        // Without the grid no wall checks are possible, so the method returns before the movement
        // loop starts.
        if (gridManager == null)
        {
            Debug.LogError("Экземпляр GridManager не найден!");
            return;
        }

        // The index starts at 0, so the initial rotation is 0° (north).
        UpdateRotation();
        StartCoroutine(MovementRoutine());
    }

    private IEnumerator MovementRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(moveDelay);

            // The inner coroutine is awaited with yield, so steps never overlap; the flag also
            // covers a turn started by TryChangeDirection.
            if (!isMoving)
            {
                yield return StartCoroutine(PerformMoveStep());
            }
        }
    }

    private IEnumerator PerformMoveStep()
    {
        isMoving = true;

        // 1. Проверка текущего направления
        Vector2Int forwardDirection = directions[currentDirectionIndex];
        // One cell ahead, in world units. For example, at (2,3) facing east with CellSize 1 this
        // gives (3,3).
        Vector2 forwardPosition = (Vector2)transform.position + (Vector2)forwardDirection * GridManager.CellSize;

        // With a wall ahead, a dead end (walls on all three sides) makes it turn around. Otherwise
        // it turns right, and if right is also blocked it turns a further 180°, ending up facing
        // left without moving this cycle.
        if (gridManager.IsWallAtPosition(forwardPosition))
        {
            // Проверяем тупик перед поворотом
            if (IsDeadEnd())
            {
                // Разворот на 180°
                yield return StartCoroutine(RotateSmoothly(180f, rotationDuration));
            }
            else
            {
                // Обычный поворот на 90°
                yield return StartCoroutine(RotateSmoothly(90f, rotationDuration));

                // Проверяем новое направление на препятствия
                forwardDirection = directions[currentDirectionIndex];
                forwardPosition = (Vector2)transform.position + (Vector2)forwardDirection * GridManager.CellSize;

                // The position is re-sampled after the turn, because RotateSmoothly has already
                // advanced currentDirectionIndex.
                if (gridManager.IsWallAtPosition(forwardPosition))
                {
                    // Двойной поворот для обхода препятствия
                    yield return StartCoroutine(RotateSmoothly(180f, rotationDuration));
                }
                else
                {
                    yield return StartCoroutine(MoveSmoothly(forwardPosition));
                }
            }
        }
        else
        {
            // Простое движение вперед
            yield return StartCoroutine(MoveSmoothly(forwardPosition));
        }

        isMoving = false;
    }

    // Проверка на тупик
    private bool IsDeadEnd()
    {
        // Текущее направление
        Vector2Int forwardDirection = directions[currentDirectionIndex];
        // The checks run forward, then right, then left, and the first open cell ends the check
        // with false.
        Vector2 forwardPosition = (Vector2)transform.position + (Vector2)forwardDirection * GridManager.CellSize;

        // Проверяем все три стороны
        if (!gridManager.IsWallAtPosition(forwardPosition)) return false;

        // Правая сторона
        Vector2Int rightDirection = directions[(currentDirectionIndex + 1) % 4];
        Vector2 rightPosition = (Vector2)transform.position + (Vector2)rightDirection * GridManager.CellSize;
        if (!gridManager.IsWallAtPosition(rightPosition)) return false;

        // Левая сторона
        Vector2Int leftDirection = directions[(currentDirectionIndex + 3) % 4];
        Vector2 leftPosition = (Vector2)transform.position + (Vector2)leftDirection * GridManager.CellSize;
        if (!gridManager.IsWallAtPosition(leftPosition)) return false;

        return true;
    }

    private IEnumerator MoveSmoothly(Vector2 targetPosition)
    {
        // The interaction collider stays off for the whole slide and is switched back on only
        // after the final snap.
        interactionCollider.enabled = false;

        Vector2 startPosition = transform.position;
        float elapsed = 0;

        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            // SmoothStep eases the motion in and out. The snap after the loop places the object
            // exactly on the target cell, even when moveDuration is 0 and the loop never runs.
            float t = Mathf.SmoothStep(0, 1, elapsed / moveDuration);
            transform.position = Vector2.Lerp(startPosition, targetPosition, t);
            yield return null;
        }

        transform.position = targetPosition;
        interactionCollider.enabled = true;
    }

    private IEnumerator RotateSmoothly(float degrees, float duration)
    {
        // 180° gives two 90° sub-turns, each lasting the full duration, so a U-turn takes twice
        // rotationDuration. A positive angle turns clockwise, which lowers the z angle.
        int steps = Mathf.Abs(Mathf.RoundToInt(degrees / 90f));
        bool clockwise = degrees > 0;

        for (int i = 0; i < steps; i++)
        {
            // Обновляем индекс направления
            currentDirectionIndex = clockwise
                ? (currentDirectionIndex + 1) % 4
                : (currentDirectionIndex + 3) % 4;

            Quaternion startRotation = transform.rotation;
            // The target is built from the current z angle at each sub-turn. Snapping to it at the
            // end keeps the next sub-turn starting from an exact multiple of 90°.
            Quaternion targetRotation = Quaternion.Euler(
                0,
                0,
                transform.rotation.eulerAngles.z + (clockwise ? -90 : 90)
            );

            float elapsed = 0;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float t = Mathf.SmoothStep(0, 1, elapsed / duration);
                transform.rotation = Quaternion.Lerp(startRotation, targetRotation, t);
                yield return null;
            }

            transform.rotation = targetRotation;
        }
    }

    private void UpdateRotation()
    {
        // 0 = север (0°), 1 = восток (-90°), 2 = юг (180°), 3 = запад (90°)
        float angle = currentDirectionIndex * -90f;
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    // Метод для управления направлением (если нужно будет реализовать мышью):
    public void TryChangeDirection(Vector2Int newDirection)
    {
        // A step or turn that is still running owns the rotation and the index.
        if (isMoving) return;
        // Because equal directions return here, steps below can only be 1, 2 or 3 after wrapping.
        if (directions[currentDirectionIndex] == newDirection) return;

        int newIndex = System.Array.IndexOf(directions, newDirection);
        if (newIndex == -1) return;

        // For example, from north (0) to west (3), steps is 3, which maps to -90, a single
        // counter-clockwise turn.
        int steps = newIndex - currentDirectionIndex;
        if (steps < 0) steps += 4;

        int rotationAngle = 0;
        if (steps == 1 || steps == -3) rotationAngle = 90;
        else if (steps == 2 || steps == -2) rotationAngle = 180;
        else if (steps == 3 || steps == -1) rotationAngle = -90;

        StartCoroutine(ChangeDirectionSmoothly(rotationAngle, newIndex));
    }

    private IEnumerator ChangeDirectionSmoothly(float angle, int newDirectionIndex)
    {
        // This blocks MovementRoutine and TryChangeDirection while the turn plays.
        isMoving = true;
        yield return StartCoroutine(RotateSmoothly(angle, rotationDuration));
        // RotateSmoothly has already moved the index; this line sets it to the requested direction
        // once the turn ends.
        currentDirectionIndex = newDirectionIndex;
        isMoving = false;
    }

    public void StopMovement()
    {
        // Disabling a MonoBehaviour alone does not halt its running coroutines, so they are
        // stopped here first.
        StopAllCoroutines();
        isMoving = true;
        this.enabled = false;
    }

    // Отладочная визуализация
    private void OnDrawGizmos()
    {
        // Draws only in play mode: red for forward at 0.8 of a cell, blue for the right and left
        // sides at 0.6.
        if (Application.isPlaying && directions != null && directions.Length != 0)
        {
            Vector2Int forward = directions[currentDirectionIndex];
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position,
                transform.position + (Vector3)(Vector2)forward * GridManager.CellSize * 0.8f);

            Gizmos.color = Color.blue;
            Vector2Int right = directions[(currentDirectionIndex + 1) % 4];
            Gizmos.DrawLine(transform.position,
                transform.position + (Vector3)(Vector2)right * GridManager.CellSize * 0.6f);

            Vector2Int left = directions[(currentDirectionIndex + 3) % 4];
            Gizmos.DrawLine(transform.position,
                transform.position + (Vector3)(Vector2)left * GridManager.CellSize * 0.6f);
        }
    }
}
